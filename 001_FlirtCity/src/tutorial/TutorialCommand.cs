using System;
using guidance;
using SimpleJSON;

namespace tutorial
{
	/// <summary>
	/// Base of the tutorial's steps: each has its view data (with the step's "message", when
	/// there is one) and finishes as done through tryToComplete, which reports the step's "step"
	/// name (when given) to the server.
	/// </summary>
	public abstract class TutorialCommand : GuideCommand
	{
		private const string KEY_MESSAGE = "message";
		private const string KEY_STEP = "step";

		private string mStepName;

		protected CommandViewData _viewData;

		protected TutorialCommand(JSONNode json, Action<bool> onFinish) : base(json, onFinish)
		{
		}

		public override GuideViewData GetViewData()
		{
			return _viewData;
		}

		public override bool PreStart()
		{
			return true;
		}

		public override void Start()
		{
		}

		protected override void init()
		{
			_viewData = new CommandViewData();
		}

		protected override void parseJson(JSONNode json)
		{
			if (JsonUtils.HasKey(json, KEY_MESSAGE))
			{
				_viewData.messageData = MessageData.Parse(json[KEY_MESSAGE]);
			}
			if (JsonUtils.HasKey(json, KEY_STEP))
			{
				mStepName = json[KEY_STEP].Value;
			}
		}

		protected override void clear()
		{
		}

		protected void tryToComplete()
		{
			if (!string.IsNullOrEmpty(mStepName))
			{
				SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.tutorialStep, null, mStepName);
			}
			finish(true);
		}
	}
}
