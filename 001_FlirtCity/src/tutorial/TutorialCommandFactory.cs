using System;
using guidance;
using SimpleJSON;

namespace tutorial
{
	/// <summary>
	/// Builds the tutorial's steps from their "type": a message to read, a widget to tap, or a
	/// scene to wait for.
	/// </summary>
	public class TutorialCommandFactory : CommandFactory<TutorialCommand>
	{
		public const string CT_MESSAGE = "message";

		public TutorialCommandFactory(Action<bool> onFinish) : base(onFinish)
		{
		}

		protected override TutorialCommand create(string type, JSONNode json, Action<bool> onFinish)
		{
			switch (type)
			{
				case CT_MESSAGE:					return new TutorialMessageCommand(json, onFinish);
				case GuideJSON.CT_WIDGET_TAP:		return new TutorialWidgetTap(json, onFinish);
				case GuideJSON.CT_WAIT_FOR_SCENE:	return new TutorialWaitForScene(json, onFinish);
			}
			throw new ArgumentException("[TutorialCommandFactory] unknown command type: " + type);
		}
	}
}
