/*
 * Snaps a scroll view to the nearest slot and reports which slot that is. Init passes the scroll
 * view and anchor to a TabScroller and listens for the end of drags and moves. After a drag, Align
 * picks the slot closest to the anchor along the scroll axis, asks the scroller to move there, and
 * raises OnNewIndex if the index changed. After any move, the index is checked again the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TabScroll : MonoBehaviour 
{
	public enum E_Direction
	{
		Vertical,
		Horizontal
	}
	
	public E_Direction direction;

	private TabScroller tabScroller;
	private Transform mSlotsAnchor;
	private List<Transform> mSlotsTransf;

	/// <summary>
	/// Starts at 0, so landing on slot 0 first raises no OnNewIndex.
	/// </summary>
	private int mLastIndex;
	
	public event Action<int> OnNewIndex;

	public void Init(UIScrollView scrollPanel, Transform slotsAnchor, List<Transform> slotsTransf)
	{
		mSlotsTransf = slotsTransf;
		mSlotsAnchor = slotsAnchor;
		tabScroller = new TabScroller(scrollPanel, slotsAnchor);
		tabScroller.OnDragFinished += OnDragFinished;
		tabScroller.OnMovingFinished += OnMovingFinished;
	}

	void OnDragFinished()
	{
		// Disabling the component stops snapping after drags, but the index check after moves
		// still runs.
		if(enabled)
			Align();
	}

	void Align()
	{
		int closestChildIndex = FindClothestChildIndex();
		tabScroller.ScrollTo(mSlotsTransf[closestChildIndex], 
		                     direction == E_Direction.Vertical,
		                     false);
		CheckIndexChange(closestChildIndex);
	}
		
	/// <summary>
	/// Measures distance only along the direction axis; for example, vertical with the anchor at y
	/// 0 and slots at y 3, -1 and 5 picks index 1. Returns -1 for an empty list.
	/// </summary>
	int FindClothestChildIndex()
	{
		float _x = mSlotsAnchor.position.x;
		float _y = mSlotsAnchor.position.y;
		
		var min_dist = float.MaxValue;
		int closestChildIndex = -1;
		
		for(int k = 0; k < mSlotsTransf.Count; k++)
		{
			float dist = 0;
			if(direction == E_Direction.Vertical)
			{
				dist = Mathf.Abs(_y - mSlotsTransf[k].position.y);
			}
			if(direction == E_Direction.Horizontal)
			{
				dist = Mathf.Abs(_x - mSlotsTransf[k].position.x );
			}
			
			// Strict less-than keeps the earlier slot when two are equally close.
			if(dist < min_dist)
			{
				min_dist = dist;
				closestChildIndex = k;
			}
		}
		return closestChildIndex;
	}

	void CheckIndexChange(int closestChildIndex)
	{
		if(closestChildIndex != mLastIndex)
		{
			mLastIndex = closestChildIndex;
			OnNewIndex.Call(closestChildIndex);
		}
	}

	void OnMovingFinished()
	{
		int closestChildIndex = FindClothestChildIndex();
		CheckIndexChange(closestChildIndex);
	}
}
