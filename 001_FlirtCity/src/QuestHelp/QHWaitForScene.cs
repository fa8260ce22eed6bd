/*
 * Wraps a guidance scene-wait command built with the shared view data. It ignores presses and is
 * not finished on scene unload.
 */
using System;
using SimpleJSON;
using guidance;

namespace QuestHelp
{
	public class QHWaitForScene : QHWrapCommand
	{
		public QHWaitForScene( JSONNode json, Action<bool> onFinish )
			: base( json, onFinish )
		{
			
		}
		
		protected override NestedCommand CreateBaseCommand( JSONNode json )
		{
			return new WaitForScene( _viewData, json, finish, true );
		}
		
		protected override bool needToFinishOnSceneUnload { get { return false; } }

		protected override void OnPress(bool a_down)
		{
		}
	}
}
