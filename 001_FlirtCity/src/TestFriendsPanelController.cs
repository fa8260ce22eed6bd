/*
 * Controller component that gives itself to a FriendsPanel on Start and feeds it generated slot
 * data with no players. A click moves the selection highlight from the previously clicked slot to
 * the new one. FindSlot always returns null, so the panel's ScrollTo completes at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestFriendsPanelController : MonoBehaviour, IFriendsPanelController
{
	public FriendsPanel				friendsPanel;
	
	FriendSlot						m_LastClickedSlot;
	
	static Social.SNInviteFriend generateInviteFriend()
	{
		var ret = new Social.SNInviteFriend(
			"INVITE_TOKEN_PLACEHOLDER", 
			"Test Friend", 
            "https://photos.example/test_friend.jpg");
		return ret;
	}
	
	void Start()
	{
		friendsPanel.SetController(this);
	}
	
	public FriendSlot.SData GetInviteSlotData()
	{
		return new FriendSlot.SData(null, generateInviteFriend());
	}

	/// <summary>
	/// The list holds invites until visibleSlotsCount - 5, then empty entries until
	/// visibleSlotsCount + 1. For example, 8 visible gives 3 invites and 6 empty entries, 9 in all.
	/// With 5 or fewer visible, every entry is empty.
	/// </summary>
	public List<FriendSlot.SData> GetScrollPartData(int visibleSlotsCount)
	{
		var data = new List<FriendSlot.SData>();

		while (data.Count < visibleSlotsCount - 5)
		{
			data.Add(new FriendSlot.SData(null, generateInviteFriend()));
		}
		
		while (data.Count < visibleSlotsCount + 1)
		{
			data.Add(new FriendSlot.SData(null, null));
		}

		return data;	    
	}
    
	public FriendSlot FindSlot(string a_playerID)
	{
		return null;
	}
	
	public void ResetSlots()
	{
		
	}
	
	public void UpdateListOfFriendsToInvite()
	{
	}
    
	public void AddSlot(FriendSlot slot)
	{
		slot.onClickHandler += onSlotClick;
	}
	
	public void OnAllSlotCreated()
	{
        
	}
	
	void onSlotClick(FriendSlot slot)
	{
		if (m_LastClickedSlot != null)
		{
			m_LastClickedSlot.selectHighlight.SetActive(false);
		}

		m_LastClickedSlot = slot;
		
		m_LastClickedSlot.selectHighlight.SetActive(true);
	}
}
