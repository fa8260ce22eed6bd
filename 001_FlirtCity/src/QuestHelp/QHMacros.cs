/*
 * Loads named command macros from JSON and expands them into command arrays. Each macro keeps its
 * declared arguments with optional defaults and its "commands" JSON as text. Run merges the
 * caller's arguments with those defaults, replaces each [name] placeholder in the text with its
 * value, and parses the result back into a JSON array, which QHActiveScenario.AddCommands inserts
 * as new steps.
 */
using System.Collections.Generic;

using SimpleJSON;


namespace QuestHelp {

	public class QHMacro {

		private const string KEY_ARGUMENTS = "arguments";
		private const string KEY_COMMANDS = "commands";

		private const string SPLIT_ARGUMENT_CHAR = "=";

		private Dictionary<string, string> mArguments;
		private string mCommandsStr;

		public QHMacro( JSONClass a_json ) {
			mArguments = new Dictionary<string, string>();
			JSONArray argumentsArray = a_json[KEY_ARGUMENTS].AsArray;
			for( int i = 0; i < argumentsArray.Count; i++ ) {
				string token = argumentsArray[i].Value;
				// Entries are "name" or "name=default"; splitting at the first '=' turns "x=a=b"
				// into x with default "a=b", and a bare "x" gets a null default. A repeated name
				// makes Dictionary.Add throw.
				int splitIndex = token.IndexOf( SPLIT_ARGUMENT_CHAR );
				string val = null;
				if( splitIndex >= 0 ) {
					val = token.Substring( splitIndex + 1 );
					token = token.Substring( 0, splitIndex );
				}
				mArguments.Add( token, val );
			}
			mCommandsStr = a_json[KEY_COMMANDS].ToString();
		}

		public JSONArray Run( Dictionary<string, string> arguments ) {
			Dictionary<string, string> union = DictionaryHelper.Union( arguments, mArguments, true );
			System.Text.StringBuilder commandsBuilder = new System.Text.StringBuilder( mCommandsStr );
			foreach( KeyValuePair<string, string> arg in union ) {
				string key = "[" + arg.Key + "]";
				// Replacement works on raw text, so quoting comes from the template: with id=5,
				// {"q":"[id]"} becomes {"q":"5"}, while a bare [id] becomes the number 5.
				commandsBuilder.Replace( key, arg.Value );
			}

			return JSON.Parse( commandsBuilder.ToString() ).AsArray;
		}
	}

	public class QHMacros {

		private const string KEY_ARGUMENTS = "arguments";
		private const string KEY_COMMANDS = "commands";

		private Dictionary<string, QHMacro> _macros;

		public QHMacros( JSONClass a_json ) {
			_macros = new Dictionary<string, QHMacro>();
			foreach( KeyValuePair<string, JSONNode> macro in a_json ) {
				_macros.Add( macro.Key, new QHMacro( macro.Value.AsObject ) );
			}
		}

		public JSONArray Run( string a_macroName, Dictionary<string, string> a_arguments ) {
			// An unknown macro name throws KeyNotFoundException from the dictionary indexer.
			return _macros[a_macroName].Run( a_arguments );
		}
	}
}
