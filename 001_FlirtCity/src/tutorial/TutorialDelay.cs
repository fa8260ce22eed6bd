using System;
using guidance;
using SimpleJSON;

namespace tutorial
{
	/// <summary>
	/// Pauses for "delay" seconds.
	/// </summary>
	public class TutorialDelay : WrapCommand
	{
		public TutorialDelay(JSONNode json, Action<bool> onFinish) : base(json, onFinish)
		{
		}

		protected override NestedCommand createNestedCommand(JSONNode json, Action<bool> onFinish)
		{
			return new DelayCommand(json, onFinish, true);
		}
	}
}
