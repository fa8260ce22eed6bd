using System;
using SimpleJSON;
using UnityEngine;

namespace QuestHelp
{
	/// <summary>
	/// Scrolls the friends panel to the main bot friend rather than to the friend chosen for help.
	/// </summary>
	public class QHScrollToBotSlot : QHScrollToFriendSlot
	{
		public QHScrollToBotSlot( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		protected override Player GetPlayer()
		{
			return Singleton<User>.instance.mainBotFriend;
		}
	}
}
