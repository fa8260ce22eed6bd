/*
 * Wraps a guidance wait-for-scene-unload command built with the shared view data. It ignores
 * presses and is not itself finished on scene unload.
 */
using System;
using SimpleJSON;
using guidance;

namespace QuestHelp
{
	public class QHWaitForSceneUnload : QHWrapCommand
	{
		public QHWaitForSceneUnload( JSONNode json, Action<bool> onFinish )
			: base( json, onFinish )
		{
			
		}
		
		protected override NestedCommand CreateBaseCommand( JSONNode json )
		{
			return new WaitForSceneUnload( _viewData, json, finish, true );
		}
		
		protected override bool needToFinishOnSceneUnload { get { return false; } }

		protected override void OnPress(bool a_down)
		{
		}
	}
}
