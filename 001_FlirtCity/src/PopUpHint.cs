/*
 * Sets the label text, activates itself, and when its animation reports finishing, passes itself
 * to the callback given with the message.
 */
using System;
using UnityEngine;

public class PopUpHint : MonoBehaviour 
{
	public UILabel label;

	private Action<PopUpHint> mOnBecameVisible;

	public void ShowMessage(string message, Action<PopUpHint> callback)
	{
		label.text = message;
		gameObject.SetActive(true);
		mOnBecameVisible = callback;
	}

	public void OnAnimationFinished()
	{
		mOnBecameVisible.Call (this);
	}
}
