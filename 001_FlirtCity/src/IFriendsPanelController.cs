/*
 * Feeds the friends panel: supplies invite-slot data and scrolling slot data, then collects the
 * created FriendSlot objects and finds them by player id.
 */
using System.Collections.Generic;

public interface IFriendsPanelController {
	FriendSlot.SData GetInviteSlotData();
	List<FriendSlot.SData> GetScrollPartData(int visibleSlotsCount);
	void UpdateListOfFriendsToInvite();
	void ResetSlots();
	void AddSlot(FriendSlot slot);
	void OnAllSlotCreated();
	FriendSlot FindSlot(string a_playerID);
}
