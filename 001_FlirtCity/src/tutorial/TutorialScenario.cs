using System;
using guidance;

namespace tutorial
{
	/// <summary>
	/// A tutorial: its steps run one after the other in the tutorial view (TutorialRoot).
	/// </summary>
	public class TutorialScenario : ActiveScenario<TutorialCommand>
	{
		public TutorialScenario(TutorialRoot view, Action<bool> onFinish) : base(view, onFinish)
		{
		}

		protected override CommandFactory<TutorialCommand> CreateFactory(Action<bool> commandCallback)
		{
			return new TutorialCommandFactory(commandCallback);
		}
	}
}
