/*
 * Targets the friends-panel slot of the friend chosen for help.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHFriendForHelp : QHCustomWidgetTap
	{
		public QHFriendForHelp()
		{
		}
		
		public override GameObject GetWidget()
		{
			Player player = Singleton<Inbox>.instance.friendsHelp.FindFriendForHelp();
			FriendSlot slot = SingleSceneBehaviour<FriendsPanel>.instance.FindSlot( player.id );
			return slot.gameObject;
		}
		
		public override bool CanStart()
		{
			// GetWidget reads the player's id directly, so it should run only after this check
			// finds a friend.
			return Singleton<Inbox>.instance.friendsHelp.FindFriendForHelp() != null;
		}
	}
}
