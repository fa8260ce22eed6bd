using UnityEngine;

/// <summary>
/// The frame that marks the chosen colour slot. It opens before its first selection; subclasses
/// animate opening, closing and moving, and report the ends through OnOpenCloseFinish and
/// OnSelectFinish.
/// </summary>
public abstract class BaseItemColorSelect : MonoBehaviour
{
	protected enum EState
	{
		Closed,
		Opening,
		Opened,
		Selecting,
		Closing
	}

	protected EState mState;

	public virtual void Init()
	{
		mState = EState.Closed;
	}

	/// <summary>
	/// Moves the frame to the slot the subclass stored, opening it first when closed.
	/// </summary>
	protected void SelectSlot()
	{
		if (mState == EState.Closed || mState == EState.Closing)
		{
			Open();
		}
		else
		{
			Select();
		}
	}

	public void Hide()
	{
		if (mState != EState.Closed && mState != EState.Closing)
		{
			Close();
		}
	}

	protected virtual void Open()
	{
		mState = EState.Opening;
	}

	protected virtual void Close()
	{
		mState = EState.Closing;
	}

	protected virtual void Select()
	{
		mState = EState.Selecting;
	}

	protected void OnOpenCloseFinish()
	{
		if (mState == EState.Opening)
		{
			mState = EState.Opened;
			Select();
		}
		else if (mState == EState.Closing)
		{
			mState = EState.Closed;
		}
	}

	protected void OnSelectFinish()
	{
		if (mState == EState.Selecting)
		{
			mState = EState.Opened;
		}
	}
}
