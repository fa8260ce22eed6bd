using System;
using UnityEngine;

/// <summary>
/// One resource counter of the top panel. It shows the real value minus what is still flying
/// towards it, and takes the flying amount in step by step as the animation lands.
/// </summary>
public class TopPanelResourceView : ITopPanelResourceView
{
	public readonly UserResource.EType type;

	private readonly UISprite mIcon;
	private readonly Action<int, bool> mSetValue;
	private readonly Func<int> mGetRealValue;

	private int mPendingDelta;

	public TopPanelResourceView(UserResource.EType type, UISprite icon, Action<int, bool> setValue, Func<int> getRealValue)
	{
		this.type = type;
		mIcon = icon;
		mSetValue = setValue;
		mGetRealValue = getRealValue;
	}

	public string iconName
	{
		get { return mIcon.spriteName; }
	}

	public Transform targetTransform
	{
		get { return mIcon.transform; }
	}

	public int shownValue
	{
		get { return mGetRealValue() - mPendingDelta; }
	}

	/// <summary>
	/// Shows the value the player should see now.
	/// </summary>
	public void Refresh(bool useAditionalAnims)
	{
		mSetValue(shownValue, useAditionalAnims);
	}

	public void OnStartAnimation(int delta)
	{
		mPendingDelta += delta;
		Refresh(false);
	}

	public void AddDelta(int delta)
	{
		mPendingDelta -= delta;
		Refresh(true);
	}

	/// <summary>
	/// A buff changed this resource: the counter is shown again with its extra animation.
	/// </summary>
	public void OnStartBuffAnimation()
	{
		Refresh(true);
	}
}
