/*
 * Supplies the friends-panel slot of the user's main bot friend as the widget to tap, and never
 * blocks the start.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHBotSlot : QHCustomWidgetTap
	{
		public QHBotSlot()
		{
		}
		
		public override GameObject GetWidget()
		{
			return GetBotSlotWidget();
		}
		
		public override bool CanStart()
		{
			return true;
		}
		
		private GameObject GetBotSlotWidget()
		{
			FriendSlot slot = SingleSceneBehaviour<FriendsPanel>.instance.FindSlot( Singleton<User>.instance.mainBotFriend.id );
			return slot.gameObject;
		}
	}
}
