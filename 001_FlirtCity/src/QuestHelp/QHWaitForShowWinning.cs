/*
 * Long-term step that finishes with the TV show's result: a win gives true and a loss gives false.
 * clear unsubscribes from the show event.
 */
using System;
using ShowLogic;
using SimpleJSON;

namespace QuestHelp
{
	public class QHWaitForShowWinning : QHLongTermCommand
	{
		public QHWaitForShowWinning( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		public override void Start()
		{
			base.Start();
			Singleton<TVShow>.instance.OnShowFinish += OnShowFinish;
		}
		
		protected override void clear()
		{
			Singleton<TVShow>.instance.OnShowFinish -= OnShowFinish;
			base.clear();
		}
		
		private void OnShowFinish( bool a_won )
		{
			finish( a_won );
		}
	}
}
