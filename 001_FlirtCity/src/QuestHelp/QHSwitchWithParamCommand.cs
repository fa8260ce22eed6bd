using SimpleJSON;
using System;
using System.Collections.Generic;

namespace QuestHelp
{
	/// <summary>
	/// Switch base that gives subclasses the shared quest parameter table, which maps names to
	/// arrays of ids.
	/// </summary>
	public abstract class QHSwitchWithParamCommand : QHSwitchCommand
	{
		protected IDictionary<string, int[]> parameters;
		
		public QHSwitchWithParamCommand( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
			parameters = QHManager.sQuestParams;
		}
		
	}
}
