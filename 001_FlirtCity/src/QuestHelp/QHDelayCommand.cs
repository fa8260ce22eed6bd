/*
 * Wraps a guidance delay command, which is given this step's finish as its callback. Presses are
 * ignored, and a scene unload finishes the step.
 */
using System;
using guidance;
using SimpleJSON;

namespace QuestHelp
{
	public class QHDelayCommand : QHWrapCommand
	{
		public QHDelayCommand( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		protected override NestedCommand CreateBaseCommand( JSONNode json )
		{
			return new DelayCommand( json, finish, true );
		}

		protected override void OnPress( bool a_down )
		{
		}
		
		protected override bool needToFinishOnSceneUnload { get { return true; } }
	}
}
