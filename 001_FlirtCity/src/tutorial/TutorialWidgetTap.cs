using System;
using guidance;
using SimpleJSON;
using UnityEngine;

namespace tutorial
{
	/// <summary>
	/// Points at a widget (by "widget" name) and is done when the player taps it; taps elsewhere are
	/// ignored. A widget that is not in the scene fails the step.
	/// </summary>
	public class TutorialWidgetTap : TutorialCommand
	{
		private string mWidgetName;
		private GuideArrow.Data mArrowData;
		private GameObject mTarget;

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
