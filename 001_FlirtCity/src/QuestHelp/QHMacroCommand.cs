/*
 * Quest step that expands a named macro into further commands. parseJson reads a name and string
 * arguments, and Start hands them to the active scenario and then finishes true. Subclasses
 * override FetchMacroData and call SetMacroData to choose which macro Start sends.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace QuestHelp
{
	public class QHMacroCommand : QHCommand
	{
		protected struct MacroData
		{
			public string name;
			public Dictionary<string, string> arguments;
		}
		private MacroData _macroData;
		
		public QHMacroCommand( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		public override void Start()
		{
			base.Start();
			QHActiveScenario.AddCommands( _macroData.name, _macroData.arguments );
			finish( true );
		}

		protected override bool needToFinishOnSceneUnload { get { return true; } }

		protected override void parseJson( JSONNode a_json )
		{
			base.parseJson( a_json );
			FetchMacroData( a_json );
		}
		
		protected virtual void FetchMacroData( JSONNode a_mainJson )
		{
			_macroData = ParseMacroJson( a_mainJson );
		}
		
		/// <summary>
		/// Converts one JSON object holding "name" and "arguments" into MacroData. Each argument
		/// keeps only its string Value.
		/// </summary>
		protected MacroData ParseMacroJson( JSONNode a_json )
		{
			MacroData data = new MacroData();
			data.name = a_json["name"].Value;
			data.arguments = new Dictionary<string, string>();
			JSONClass arguments = a_json["arguments"].AsObject;
			foreach ( KeyValuePair<string, JSONNode> pair in arguments )
			{
				data.arguments.Add( pair.Key, pair.Value.Value );
			}
			return data;
		}
		
		/// <summary>
		/// Replaces the macro that Start will send. Switch subclasses call it once a case has been
		/// chosen.
		/// </summary>
		protected void SetMacroData( MacroData a_macroData )
		{
			_macroData = a_macroData;
		}
	}
}
