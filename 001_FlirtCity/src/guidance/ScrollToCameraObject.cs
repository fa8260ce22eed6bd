/*
 * Scrolls the tagged CameraScroller to a named child and finishes the step when the scroll
 * completes. Clearing asks the scroller to drop that completion callback.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace guidance
{
	public class ScrollToCameraObject : NestedCommand
	{
		private const string SCROLLER_TAG = "CameraScroller";

		private CameraScroller _scroller;
		private string _objectName;

		public ScrollToCameraObject(JSONNode a_json, Action<bool> a_onFinish, bool a_finishParam)
			:base(a_json, a_onFinish, a_finishParam)
		{}

		/// <summary>
		/// Overrides the name read from JSON, and takes effect only if called before Start.
		/// </summary>
		public void SetObjectName(string a_value)
		{
			_objectName = a_value;
		}
		
		public override void Start()
		{
			GameObject scrollObj = GameObject.FindWithTag(SCROLLER_TAG);
			_scroller = scrollObj.GetComponent<CameraScroller>();
			_scroller.ScrollTo(_objectName, finishNested);
		}
		
		protected override void parseJson(JSONNode json)
		{
			_objectName = (string)json[GuideJSON.KEY_NAME];
		}
		
		protected override void clear()
		{
			_scroller.RemoveCallback(finishNested);
			_scroller = null;
			base.clear();
		}
	}
}
