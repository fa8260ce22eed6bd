/*
 * Plays a show animation for a message, holds the message for two seconds, then plays a hide
 * animation and deactivates. OnAnimationFinished runs at the end of each animation and flips
 * mVisible. The first call raises OnBecameVisible and schedules HideMessage; the second
 * deactivates the object and raises OnComplete.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class NotificationHint : MonoBehaviour 
{
	private const string SHOW_ANIMATION = "NotificationHintShow";
	private const string HIDE_ANIMATION = "NotificationHintHide";

	public Animation currentAnimation;
	public UILabel label;

	private bool mVisible;

	public event Action<NotificationHint> OnBecameVisible;
	public event Action<NotificationHint> OnComplete;

	public bool messageVisible
	{
		get { return mVisible; }
	}

	public void ShowMessage(string message)
	{
		// Resetting to false makes the next OnAnimationFinished count as the end of the show
		// animation, even if a hide was playing.
		mVisible = false;
		label.text = message;
		gameObject.SetActive(true);
		currentAnimation.Play(SHOW_ANIMATION, PlayMode.StopAll);
	}

	public void OnAnimationFinished()
	{
		mVisible = !mVisible;

		if (mVisible)
		{
			OnBecameVisible.Call(this);
			Singleton<Timer>.instance.AddDelayCall(HideMessage, 2.0f);
		}
		else
		{
			gameObject.SetActive(false);
			OnComplete.Call(this);
		}
	}

	private void HideMessage()
	{
		currentAnimation.Play(HIDE_ANIMATION, PlayMode.StopAll);
	}

	private void OnDestroy()
	{
		// Removing the delayed call keeps HideMessage from running on a destroyed hint.
		Singleton<Timer>.instance.Remove(HideMessage);
	}
}
