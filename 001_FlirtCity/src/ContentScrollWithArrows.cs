using System;
using UnityEngine;

/// <summary>
/// A row of slots in a grid that shows visibleCount of them at a time; the arrows move it by one
/// page and hide at the ends.
/// </summary>
public class ContentScrollWithArrows : MonoBehaviour
{
	public UIGrid grid;
	public GameObject prevArrow;
	public GameObject nextArrow;
	public bool vertical;

	private int mVisibleCount;
	private int mFirstVisible;
	private Vector3 mGridStart;
	private bool mInited;

	int itemCount
	{
		get { return grid != null ? grid.GetChildList().Count : 0; }
	}

	public void Init(int visibleCount)
	{
		if (!mInited && grid != null)
		{
			mGridStart = grid.transform.localPosition;
			mInited = true;
		}
		mVisibleCount = Mathf.Max(1, visibleCount);
		SetFirst(0);
	}

	/// <summary>
	/// Moves so that the slot at index is shown (as the first of its page where possible), then
	/// calls onComplete.
	/// </summary>
	public void ScrollTo(int index, bool animate, Action onComplete)
	{
		SetFirst(index);
		SaveCalls.Call(onComplete);
	}

	public void OnPrevClick()
	{
		SetFirst(mFirstVisible - mVisibleCount);
	}

	public void OnNextClick()
	{
		SetFirst(mFirstVisible + mVisibleCount);
	}

	void SetFirst(int index)
	{
		mFirstVisible = Mathf.Clamp(index, 0, Mathf.Max(0, itemCount - mVisibleCount));

		if (grid != null && mInited)
		{
			Vector3 pos = mGridStart;
			if (vertical)
			{
				pos.y += mFirstVisible * grid.cellHeight;
			}
			else
			{
				pos.x -= mFirstVisible * grid.cellWidth;
			}
			grid.transform.localPosition = pos;
		}

		if (prevArrow != null)
		{
			prevArrow.SetActive(mFirstVisible > 0);
		}
		if (nextArrow != null)
		{
			nextArrow.SetActive(mFirstVisible + mVisibleCount < itemCount);
		}
	}
}
