using System;
using UnityEngine;

/// <summary>
/// Watches a scroll view: reports when a drag ends and when the view stops moving, and scrolls it
/// so a given slot comes to the anchor.
/// </summary>
public class TabScroller
{
	private const float SPRING_STRENGTH = 13f;

	private readonly UIScrollView mScrollView;
	private readonly Transform mAnchor;

	public event Action OnDragFinished;
	public event Action OnMovingFinished;

	public TabScroller(UIScrollView scrollView, Transform anchor)
	{
		mScrollView = scrollView;
		mAnchor = anchor;
		mScrollView.onDragFinished += DragFinished;
		mScrollView.onStoppedMoving += MovingFinished;
	}

	public void Dispose()
	{
		mScrollView.onDragFinished -= DragFinished;
		mScrollView.onStoppedMoving -= MovingFinished;
	}

	/// <summary>
	/// Moves the view along one axis (vertical or horizontal) by the distance from the target to the
	/// anchor: at once when immediately is set, else with a spring.
	/// </summary>
	public void ScrollTo(Transform target, bool vertical, bool immediately)
	{
		if (target == null) return;
		Transform panelTransform = mScrollView.transform;
		Vector3 targetLocal = panelTransform.InverseTransformPoint(target.position);
		Vector3 anchorLocal = panelTransform.InverseTransformPoint(mAnchor.position);
		Vector3 offset = anchorLocal - targetLocal;
		if (vertical) offset.x = 0f;
		else offset.y = 0f;
		offset.z = 0f;

		if (immediately)
		{
			mScrollView.MoveRelative(offset);
			MovingFinished();
		}
		else
		{
			SpringPanel.Begin(mScrollView.gameObject, panelTransform.localPosition + offset, SPRING_STRENGTH);
		}
	}

	private void DragFinished()
	{
		SaveCalls.Call(OnDragFinished);
	}

	private void MovingFinished()
	{
		SaveCalls.Call(OnMovingFinished);
	}
}
