using System;
using guidance;
using SimpleJSON;

namespace tutorial
{
	/// <summary>
	/// Base of the tutorial's steps: each has its view data (with the step's "message", when
	/// there is one) and finishes as done through tryToComplete.
	/// </summary>
	public abstract class TutorialCommand : GuideCommand
	{
		private const string KEY_MESSAGE = "message";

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
		}

		protected override void clear()
		{
		}

		protected void tryToComplete()
		{
			finish(true);
		}
	}
}
