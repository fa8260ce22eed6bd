using System;
using SimpleJSON;
using guidance;

namespace QuestHelp
{
	/// <summary>
	/// Wraps the guidance camera scroll command and passes this step's finish as its completion
	/// callback. A scene unload finishes the step.
	/// </summary>
	public class QHScrollToCameraObject : QHWrapCommand
	{
		public QHScrollToCameraObject( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		protected override NestedCommand CreateBaseCommand( JSONNode a_json )
		{
			return new ScrollToCameraObject( a_json, finish, true );
		}
		
		protected override bool needToFinishOnSceneUnload { get { return true; } }
	}
}
