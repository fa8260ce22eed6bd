/*
 * Moves a camera horizontally with an iTween easing tween, either to an x position or to a named
 * child of this object. When the tween ends it runs every completion callback gathered since the
 * last completion. Each new scroll stops the running tween, so callbacks from earlier calls fire
 * when the latest tween ends.
 */
using System;
using System.Collections;
using Boomlagoon.JSON;
using UnityEngine;

public class CameraScroller : MonoBehaviour 
{
	private const float MOVE_SPEED = 3.1f;
	public MovingCamera movableCamera;

	private event Action _onComplete;


	public void ScrollTo(string a_childName, Action a_onComplete)
	{
		Transform child = transform.FindChild(a_childName);
		float x = child.position.x;
		BoxCollider collider = child.gameObject.GetComponent<Collider>() as BoxCollider;
		if (collider != null)
		{
			// Offsets by the box's center: a child at x 10 with center x 2 scrolls to 8.
			x -= collider.center.x;
		}
		ScrollTo(x, a_onComplete);
	}


	public void ScrollTo(float newPosX, Action onComplete) {
		_onComplete += onComplete;

		movableCamera.BorderValue(ref newPosX);

		iTween.Stop(movableCamera.gameObject);
		
		Hashtable ihash = new Hashtable();
		ihash.Add("x", newPosX);
		ihash.Add("speed", MOVE_SPEED);
		ihash.Add("easetype", iTween.EaseType.easeOutQuad);
		ihash.Add("onComplete", "OnScrollComplete");
		ihash.Add("onCompleteTarget", gameObject);

		iTween.MoveTo(movableCamera.gameObject, ihash);
	}
	
	public void RemoveCallback(Action a_onComplete)
	{
		if (_onComplete == a_onComplete)
			_onComplete = null;
	}
	
	private void OnScrollComplete()
	{
		if (_onComplete != null)
		{
			Action callbacks = _onComplete;
			_onComplete = null;
			callbacks();
		}
	}

	private void OnDestroy()
	{
		if (movableCamera != null)
			iTween.Stop(movableCamera.gameObject);
	}
}
