/*
 * Flips an info card between its main content and its description with two scale tweens.
 * RunSwitchAnimation activates both sides, tells the shared controller, and plays the tweens in a
 * direction set by which side is showing. When the main tween ends, OnSwitchAnimationFinished
 * keeps only the visible side active. The controller calls ShowMainContent to close another card,
 * which either stops a running flip or starts one back.
 */
using UnityEngine;

namespace FlirtCity.BuffShop
{

public class BuffInfoAnimation : MonoBehaviour
{
    public GameObject mainContent;
    public GameObject descriptionContent;

    public TweenScale mainTweener;
    public TweenScale descTweener;

    /// <summary>
    /// True from the start of a flip until OnSwitchAnimationFinished; it blocks a second flip
    /// meanwhile.
    /// </summary>
    bool mIsSwitchAnimation;
    BuffInfoAnimationController mAnimController;


    public void Init(BuffInfoAnimationController animController)
    {
        SetController(animController);
    }

    public void SetController(BuffInfoAnimationController animController)
    {
        // Detaches from any previous controller first so that controller does not keep a reference
        // to this card.
        ClearController();
        mAnimController = animController;

        // Set replaces the listener list, so calling SetController again does not add the callback
        // twice; only the main tween reports the end.
        EventDelegate.Set(mainTweener.onFinished, OnSwitchAnimationFinished);
    }

    void OnDestroy()
    {
        ClearController();
    }

    public void ShowMainContent()
    {
        if (mIsSwitchAnimation)
        {
            // stop
            descTweener.Sample(0f, false);
            // Sampling both tweens at factor 0 snaps them to their start pose, then the finish
            // handler runs at once to settle which side is active.
            mainTweener.Sample(0f, false);

            mainTweener.enabled = descTweener.enabled = false;
            OnSwitchAnimationFinished();
        }
        else
        {
            // run
            RunSwitchAnimation();
        }
    }

    public void RunSwitchAnimation()
    {
        if (mIsSwitchAnimation)
            return;

        mIsSwitchAnimation = true;
        mainContent.SetActive(true);
        descriptionContent.SetActive(true);

        // True when the main side is currently visible, i.e. this flip opens the description; the
        // controller is told before the tweens start.
        bool isOpenAnimation = isMainContentShowed;
        mAnimController.OnNewActiveInfo(this, isOpenAnimation);
        mainTweener.Play(isOpenAnimation);
        descTweener.Play(isOpenAnimation);
    }

    void ClearController()
    {
        if (mAnimController != null)
        {
            mAnimController.OnInfoDestroy(this);
            mAnimController = null;
        }
    }

    bool isMainContentShowed
    {
        get {
            // A scale above 0.01 on x counts as visible, so a nearly collapsed main side counts as
            // hidden.
            return mainContent.transform.localScale.x > 0.01f;
        }
    }

    void OnSwitchAnimationFinished()
    {
        if (isMainContentShowed)
        {
            mainContent.SetActive(true);
            descriptionContent.SetActive(false);
        }
        else
        {
            mainContent.SetActive(false);
            descriptionContent.SetActive(true);
        }

        mIsSwitchAnimation = false;
    }
}

}
