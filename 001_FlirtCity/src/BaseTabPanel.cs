/*
 * Base for a column of tab icons that tracks which tab is open. Init creates the icon grid under
 * the root a subclass supplies, scales it, and through ResetIcons wires every TabIcon click to
 * OpenTab. OpenTab clamps the index and drops repeats, then hands the visual change to the
 * subclass, which reports the finished change through OnNewIndexCall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BaseTabPanel : MonoBehaviour 
{
	public float IconsScale;

	private UIGrid mIconsParent;
	private bool mInitialized;
	private List<Transform> mIcons;

	private int mIconIndex = -1;

	public event Action<int> OnNewIndex;

	public int iconIndex
	{
		get{ return mIconIndex;}
	}

	protected abstract GameObject GetIconRoot();
	protected abstract void OnOpenTab(int iconIndex, bool immediate);

	public virtual void Init(UIGrid iconsPrefab)
	{
		mInitialized = true;

		mIconsParent = GetIconRoot().AddChild(iconsPrefab, true, true);
		mIconsParent.transform.localScale = new Vector3(IconsScale, IconsScale, 1.0f);

		ResetIcons();
	}

	public void ResetIcons()
	{
		mIconsParent.Reposition();
		mIcons = mIconsParent.GetChildList();
		// Sorting vertically makes list position match on-screen order, so an icon's index in
		// mIcons is its tab index.
		mIcons.Sort(UIGrid.SortVertical);
		foreach(var icon in mIcons)
		{
			TabIcon button = icon.GetComponent<TabIcon>();
			// Unsubscribing first keeps repeated ResetIcons calls from adding a second handler to
			// the same icon.
			button.OnClicked -= OnIconClick;
			button.OnClicked += OnIconClick;
		}
		// Forgetting the index lets the next OpenTab reach OnOpenTab even for the tab that was
		// open before.
		mIconIndex = -1;
	}

	public Transform GetTabsInstance()
	{
		return mIconsParent.transform;
	}

	public Transform GetIcon(int index)
	{
		return mIcons.GetValueSave(index);
	}

	protected void OnNewIndexCall(int iconIndex)
	{
		OnNewIndex.Call (iconIndex);
	}

	public void OpenTab(int a_iconIndex, bool a_immediate)
	{
		if(mIcons != null)
		{
			// Negative indices are ignored, and indices past the end clamp to the last icon; for
			// example, 7 with five icons opens index 4.
			if( a_iconIndex < 0)
				return;
			if(a_iconIndex >= mIcons.Count)
				a_iconIndex = mIcons.Count-1;
		}

		if( mIconIndex == a_iconIndex )
			return;

		// The index is stored before the initialization check, so a call made before Init changes
		// iconIndex without moving anything.
		mIconIndex = a_iconIndex;

		if(!mInitialized || mIconsParent == null)
			return;

		OnOpenTab(a_iconIndex, a_immediate);
	}

	void OnIconClick(Transform t)
	{
		OpenTab(mIcons.IndexOf(t), false);
	}

}
