/*
 * Base for steps that delegate to a guidance nested command. The JSON is kept from construction,
 * the nested command is built in PreStart, and Start and clear forward to it. Both therefore
 * require PreStart to have succeeded first.
 */
using System;
using SimpleJSON;
using guidance;

namespace QuestHelp
{
	public abstract class QHWrapCommand : QHCommand
	{
		protected NestedCommand _baseCommand;
		private JSONNode _json;
		
		protected abstract NestedCommand CreateBaseCommand( JSONNode a_json );
		
		public QHWrapCommand( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
			_json = a_json;
		}
		
		public override bool PreStart()
		{
			if ( !base.PreStart() )
				return false;
			
			_baseCommand = CreateBaseCommand( _json );
			return true;
		}
		
		public override void Start()
		{
			base.Start();
			_baseCommand.Start();
		}
		
		protected override void clear()
		{
			_baseCommand.Clear();
			base.clear();
		}
	}
}
