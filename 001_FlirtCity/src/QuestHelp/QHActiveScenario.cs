/*
 * Runs a quest-help scenario as a sequence of QHCommand steps, keeping the latest constructed
 * instance in a static field so commands can reach it through static members. AddCommands expands
 * a named macro and inserts the produced commands, and curQuestID exposes the quest id. A failed
 * step, or an exception while advancing after a success, ends the scenario with false, and Finish
 * clears the static instance and the target view.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;


namespace QuestHelp {

	public class QHActiveScenario : guidance.ActiveScenario<QHCommand> {

		private static QHActiveScenario s_curActiveScenario;
		private QHMacros _macros;
		private int _questID;

		public QHActiveScenario( QHMacros a_macros, int a_questID, QHView a_view, Action<bool> a_onComplete ) :
			base( a_view, a_onComplete ) {
			// AddCommands and curQuestID read this field, so they need a scenario that has been
			// built and not yet finished.
			s_curActiveScenario = this;
			_questID = a_questID;
			_macros = a_macros;
			QHChooseTarget.SetView( a_view );
		}

		public static void AddCommands( string a_macroName, Dictionary<string, string> a_arguments ) {
			JSONArray commands = s_curActiveScenario._macros.Run( a_macroName, a_arguments );
			s_curActiveScenario.InsertCommands( commands );
		}

		public static int curQuestID {
			get { return s_curActiveScenario._questID; }
		}

		protected override guidance.CommandFactory<QHCommand> CreateFactory( Action<bool> a_commandCallback ) {
			return new QHCommandFactory( a_commandCallback );
		}

        protected override void StepComplete( bool a_value ) {
            if( a_value ) {
                try {
                    base.StepComplete( a_value );
                } catch( Exception ex ) {
                    UnityEngine.Debug.LogException( ex );
                    Finish( false );
                }
            } else {
                Finish( false );
            }
        }

		protected override void Finish( bool termination ) {
            s_curActiveScenario = null;
            QHChooseTarget.SetView( null );
			base.Finish( termination );
		}
	}
}
