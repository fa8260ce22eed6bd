/*
 * Macro step that holds one macro per entry of JSON "cases". In PreStart it picks the macro at the
 * index that GetSwitchCase returns.
 */
using System;
using SimpleJSON;

namespace QuestHelp
{
	public abstract class QHSwitchCommand : QHMacroCommand
	{
		private MacroData[] _macroData;
		
		public QHSwitchCommand( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		public override bool PreStart()
		{
			if ( !base.PreStart() )
				return false;
			
			int currentCase = GetSwitchCase();
			// A case outside the parsed range refuses the start. For example, three cases and a
			// result of 3 return false.
			if ( currentCase < 0 || _macroData.Length <= currentCase )
				return false;

			SetMacroData( _macroData[currentCase] );
			return true;
		}
		
		protected override void FetchMacroData( JSONNode a_mainJson )
		{
			// Every case is parsed up front, so later choices are plain array lookups.
			JSONArray subArray = a_mainJson["cases"].AsArray;
			_macroData = new MacroData[subArray.Count];
			for ( int i = 0; i < _macroData.Length; ++i )
			{
				_macroData[i] = ParseMacroJson( subArray[i] );
			}
		}
		
		protected abstract int GetSwitchCase();
	}
}
