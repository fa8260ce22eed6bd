/*
 * Base for steps that ignore presses and are not finished on scene unload, so their waits can span
 * scene changes.
 */
using System;

namespace QuestHelp
{
	public class QHLongTermCommand : QHCommand
	{
		public QHLongTermCommand( SimpleJSON.JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}

		protected override void OnPress( bool a_down )
		{
		}
		
		protected override bool needToFinishOnSceneUnload { get { return false; } }
	}
}
