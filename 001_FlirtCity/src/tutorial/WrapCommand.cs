/*
 * Delegates to a nested command built by the subclass: Start and clear forward to it, and its
 * finish callback calls tryToComplete, ignoring the result flag.
 */
using System;
using guidance;
using SimpleJSON;

namespace tutorial
{
	public abstract class WrapCommand : TutorialCommand
	{
		NestedCommand m_BaseCommand;

		protected WrapCommand( JSONNode json, Action<bool> onFinish ) : base(json, onFinish)
		{
			// This runs before the subclass constructor body, so overrides cannot rely on fields
			// that body assigns.
			m_BaseCommand = createNestedCommand( json, onComplete );
		}

		protected abstract NestedCommand createNestedCommand( JSONNode json, Action<bool> onFinish );

		public override void Start()
		{
			base.Start();
			m_BaseCommand.Start();
		}

		protected override void clear()
		{
			m_BaseCommand.Clear();
			base.clear();
		}

		void onComplete(bool dummyParam)
		{
			tryToComplete();
		}
	}
}
