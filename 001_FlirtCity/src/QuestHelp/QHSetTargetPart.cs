/*
 * Sets the teleporter's target part from JSON "target_part", then finishes at once.
 */
using System;

using SimpleJSON;

namespace QuestHelp
{
	public class QHSetTargetPart : QHCommand
	{
		private string m_TargetPart;
		
		public QHSetTargetPart( JSONNode json, Action<bool> onFinish )
			: base( json, onFinish )
		{
			
		}
		
		public override void Start()
		{
			base.Start();
			Singleton<SceneTeleporter>.instance.SetTargetPart( m_TargetPart );
			finish( true );
		}
		
		protected override void parseJson( JSONNode json )
		{
			base.parseJson( json );
			string part = json["target_part"];
			// Curly quotation marks are stripped from both ends, so a value wrapped in them
			// arrives as the bare name.
			char[] charsToTrim = { '“', '”'};
			m_TargetPart = part.Trim( charsToTrim );
		}
		
		protected override bool needToFinishOnSceneUnload { get { return true; } }
	}
}
