/*
 * Quest step that teleports by the shortcut read from the JSON "value" key, then finishes with
 * success.
 */
using System;
using SimpleJSON;

namespace QuestHelp
{
	public class QHGoByShortcut : QHCommand
	{
		private string _shortcut;
		
		public QHGoByShortcut( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		public override void Start()
		{
			base.Start();
			Singleton<SceneTeleporter>.instance.GoByShortcut( _shortcut );
			// Finish follows the teleport call at once, so the step waits on no scene event.
			finish( true );
		}
		
		protected override void parseJson( JSONNode json )
		{
			base.parseJson( json );
			_shortcut = json["value"];
		}

		protected override bool needToFinishOnSceneUnload { get { return true; } }
	}
}
