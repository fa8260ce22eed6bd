/*
 * Toggles a friends panel between shown and hidden by playing show or hide animations. Clicks are
 * ignored while one runs, until OnAnimationFinished clears the flag. Start registers one
 * EventDispatcher call that toggles the panel if it is active then.
 */
using System;
using UnityEngine;

public class HouseFriendsPanelController : MonoBehaviour
{
    public Animation currentAnimation;

    private bool mVisible;
    private bool mAnimationInProgress;


    private const string SHOW_ANIMATION = "FriendsPanelShowAnimation";
    private const string HIDE_ANIMATION = "FriendsPanelHideAnimation";

    private String mLastAnimation = string.Empty;

    void Start()
    {
        mVisible = false;
        mAnimationInProgress = false;
        SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(() =>
        {
            if (gameObject.activeInHierarchy)
            {
                OnButtonClicked();
            }
        },false);
    }

    void OnEnable()
    {
        // If an animation was started and not finished, re-enabling replays the show animation.
        if (!StringUtils.IsEmptyOrZero(mLastAnimation))
        {
            currentAnimation.Play(SHOW_ANIMATION, PlayMode.StopAll);
        }
    }

    public void OnButtonClicked()
    {
        if (mAnimationInProgress)
        {
            return;
        }

        mAnimationInProgress = true;
        // From hidden, the show animation plays and mVisible becomes true; the next click plays
        // hide.
        mLastAnimation = mVisible ? HIDE_ANIMATION : SHOW_ANIMATION;
        currentAnimation.Play(mLastAnimation, PlayMode.StopAll);
        mVisible = !mVisible;
    }

    public void OnAnimationFinished()
    {
        mAnimationInProgress = false;
        mLastAnimation = string.Empty;
    }
}
