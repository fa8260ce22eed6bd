using System;
using guidance;
using SimpleJSON;

namespace tutorial
{
	/// <summary>
	/// Waits until the scene named in "name" is loaded.
	/// </summary>
	public class TutorialWaitForScene : WrapCommand
	{
		public TutorialWaitForScene(JSONNode json, Action<bool> onFinish) : base(json, onFinish)
		{
		}

		protected override NestedCommand createNestedCommand(JSONNode json, Action<bool> onFinish)
		{
			return new WaitForScene(_viewData, json, onFinish, true);
		}
	}
}
