using System;
using guidance;
using SimpleJSON;
using UnityEngine;

namespace tutorial
{
	/// <summary>
	/// Points at a widget (by "widget" name) and is done when the player taps it; taps elsewhere are
	/// ignored. With "hole": { "expand": n } the dimming leaves the widget's box (grown by n) clear.
	/// A widget that is not in the scene fails the step.
	/// </summary>
	public class TutorialWidgetTap : TutorialCommand
	{
		private string mWidgetName;
		private GuideArrow.Data mArrowData;
		private GameObject mTarget;
		private JSONNode mHole;

		public TutorialWidgetTap(JSONNode json, Action<bool> onFinish) : base(json, onFinish)
		{
		}

		public override bool PreStart()
		{
			mTarget = GameObject.Find(mWidgetName);
			if (mTarget == null)
			{
				return false;
			}
			_viewData.AddWidget(mTarget, mArrowData);
			BoxCollider box = mTarget.GetComponent<BoxCollider>();
			if (mHole != null && box != null)
			{
				_viewData.AddHoleData(new CommandViewData.HoleData { globalBounds = box.bounds, expand = mHole["expand"].AsFloat });
			}
			return true;
		}

		public override void Start()
		{
			base.Start();
			SingleSceneBehaviour<GuideEventHandler>.instance.PressHandler += OnPress;
		}

		protected override void parseJson(JSONNode json)
		{
			base.parseJson(json);
			mWidgetName = GuideViewData.GetWidgetName(json);
			mArrowData = GuideViewData.TryGetArrowData(json);
			JsonUtils.TryGetValue(json, "hole", out mHole);
		}

		protected override void clear()
		{
			GuideEventHandler handler = SingleSceneBehaviour<GuideEventHandler>.instance;
			if (handler != null)
			{
				handler.PressHandler -= OnPress;
			}
			base.clear();
		}

		private void OnPress(bool down)
		{
			if (!down && UICamera.currentTouch != null && UICamera.currentTouch.pressed == mTarget)
			{
				tryToComplete();
			}
		}
	}
}
