/*
 * Shows and hides a catcher with a tween, pulsing it when a resource is caught while shown. Init
 * must run first to cache the transform and start position. Hide waits for a running pulse to
 * finish before reversing the tween. Show during that wait drops the pending hide.
 */
using UnityEngine;

public class StorageItemCatcher : MonoBehaviour
{
	#region Fields

	public UITweener showHideAnimator;
	public PulseAnimation pulseAnimation;

	bool mIsShowing;
	bool mWaitingForPulseComplete;

	Vector3 mStartPosition;

	Transform mTrans;

	#endregion
	#region Methods

	public void Init()
	{
		mTrans = transform;
		mStartPosition = mTrans.localPosition;
		showHideAnimator.ResetToBeginning();
		showHideAnimator.enabled = false;
	}

  public void SetPosition(Vector3 placeToShow)
  {
    // This sets the world position, while ResetPosition restores the local start position.
    mTrans.position = placeToShow;
  }

  public Vector3 GetPosition()
  {
    return mTrans.position;
  }

  public void ResetPosition()
  {
    mTrans.localPosition = mStartPosition;
  }

	public void Show()
	{
		if (mIsShowing)
		{
			return;
		}
		
		mIsShowing = true;

		if (mWaitingForPulseComplete)
		{
			mWaitingForPulseComplete = false;
			pulseAnimation.OnAnimactionComplete -= HideInternal;
		}

		showHideAnimator.PlayForward();
	}

	public void CatchResource()
	{
		if (mIsShowing)
		{
			pulseAnimation.Pulse(false);
		}
	}
	
	void OnAnimationFinished()
	{}
	
	public void Hide()
	{
		// Does nothing when already hidden or when a hide is already waiting.
		if (!mIsShowing || mWaitingForPulseComplete)
		{
			return;
		}

		mWaitingForPulseComplete = true;

		if (pulseAnimation.inProgress)
		{
			pulseAnimation.OnAnimactionComplete += HideInternal;
		}
		else
		{
			HideInternal();
		}
	}

	void HideInternal()
	{
		mIsShowing = false;
		mWaitingForPulseComplete = false;

		// Unsubscribing stops later pulses from hiding again; removing a handler that was never
		// added does nothing.
		pulseAnimation.OnAnimactionComplete -= HideInternal;
		// Main actions
		showHideAnimator.PlayReverse();
	}

	#endregion
}
