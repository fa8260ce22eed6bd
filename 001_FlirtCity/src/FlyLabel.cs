/*
 * Hidden floating label: Animate sets the text, points the position tween up or down, then plays
 * the position and alpha tweeners together with any that subclasses add in Init. When the position
 * tween finishes, Clear rewinds and disables every tweener, hides the object and the stored
 * callback runs. Terminate clears without calling back.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyLabel : MonoBehaviour 
{
    public UILabel label;
    public TweenPosition posTweener;
    public TweenAlpha alphaTweener;
    private System.Action mOnComplete;

    private List<UITweener> mTweeners;

    private void Awake()
    {
        gameObject.SetActive(false);

        mTweeners = new List<UITweener>();

        mTweeners.Add(posTweener);
        mTweeners.Add(alphaTweener);

        Init();
    }

    public void Animate(bool moveUp, string labelValue, System.Action onComplete)
    {
        // The configured target height is used only for its size: with to.y = -50, moving up
        // targets 50 and moving down targets -50.
        float movSign = Mathf.Abs(posTweener.to.y);

        // Если надо двигать вниз, то знак будет обратный 
        if (!moveUp) movSign = -movSign;

        posTweener.to.y = movSign;

        label.text = labelValue;
        mOnComplete = onComplete;

        gameObject.SetActive(true);
        posTweener.SetOnFinished(new EventDelegate.Callback(MovementComplete));

        foreach (UITweener tweener in mTweeners)
        {
            tweener.PlayForward();
        }
    }

    public void Terminate()
    {
        Clear();
    }

    private void MovementComplete()
    {
        // The callback is copied because Clear nulls the field before it is invoked.
        System.Action onComplete = mOnComplete;
        Clear();
        onComplete.Call();
    }

    protected void AddTweener(UITweener tweener)
    {
        mTweeners.Add(tweener);
    }

    protected virtual void Init()
    {
    }

	protected virtual void Clear()
    {
        posTweener.onFinished.Clear();

        foreach (UITweener tweener in mTweeners)
        {
            tweener.ResetToBeginning();
            tweener.enabled = false;
        }

        mOnComplete = null;

        gameObject.SetActive(false);
    }
}
