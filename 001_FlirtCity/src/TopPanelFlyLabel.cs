/*
 * Pooled label that shows a resource icon with a signed amount and animates it. It exposes the
 * position tween's progress and a completion event for TopPanelChangeAnimManager.
 */
using UnityEngine;

/// <summary>
/// Анимация показывающая сколько ресурсов попало к игроку
/// </summary>
public class TopPanelFlyLabel : FlyLabel, ITopPanelChangeAnimation
{
    #region Events
    public event System.Action<ITopPanelChangeAnimation> OnComplete;
	public float animProgress
	{
		get { return this.posTweener.tweenFactor; }
	}
    #endregion

    #region Fields
    public ResourceIconDrawer iconDrawer;
    public TweenScale scaleTweener;
    #endregion

    #region Private fields
    int mValue;

    static readonly Color POSITIVE_COLOR = new Color32(115, 233, 0, 255);
    static readonly Color NEGATIVE_COLOR = Color.red;
    #endregion

    #region Public methods
    public void Animate(UserResource data, int value, float a_percentDelay)
    {
        mValue = value;
        iconDrawer.ShowData(data, label.depth, null);
        // A zero amount hides the text but still shows the icon and animates.
        if (mValue == 0)
        {
            label.enabled = false;
        }
        else
        {
            label.enabled = true;
            if (mValue >= 0)
            {
                label.text = "+" + value;
                label.color = POSITIVE_COLOR;
            }
            else
            {
                label.text = value.ToString();
                label.color = NEGATIVE_COLOR;
            }
        }

        if (Mathf.Approximately(a_percentDelay, 0))
        {
            this.StartAnimation();
        }
		else
		{
			// The delay is a fraction of the tween duration; for example, 0.8 with a 1.5 s
			// duration waits 1.2 s.
			float delay = a_percentDelay * posTweener.duration;
			Timer.instance.AddDelayCall(this.StartAnimation, delay);
		}
    }
    #endregion

    #region Private methods
    private void StartAnimation()
    {
        // The sign of the amount chooses the animation direction.
        this.Animate(mValue > 0, label.text, OnCompleteCallback);
    }

    private void OnCompleteCallback()
    {
        SaveCalls.Call(OnComplete, this);
    }
    #endregion

    #region SimpleSwitchTransition implementation
    protected override void Init()
    {
        base.Init();
        this.AddTweener(scaleTweener);
    }

    protected override void Clear()
    {
        // Removes a pending delayed start, so a recycled label does not start again later.
        Timer.instance.Remove(this.StartAnimation);
        base.Clear();
    }
    #endregion
}
