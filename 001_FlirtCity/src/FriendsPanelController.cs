/*
 * Base controller that builds slot data from the user's profile and the social network's invitable
 * contacts, and tracks the created slots. The invite list is copied and shuffled on construction
 * and on refresh. Its first entry feeds the separate invite slot, and the rest pad the scroll list
 * after the user and friends. Clicks on slots with a player go to the subclass's
 * onPlayerSlotClick; other clicks open the invite window.
 */
using System;
using System.Collections.Generic;

public abstract class FriendsPanelController : IFriendsPanelController
{
    List<FriendSlot>               m_Slots;
    List<Social.SNInviteFriend>    m_InviteFriends;
    
    public FriendsPanelController()
    {
        m_Slots = new List<FriendSlot>();
        UpdateListOfFriendsToInvite();
    }

    public void UpdateListOfFriendsToInvite()
    {
        m_InviteFriends = new List<Social.SNInviteFriend>(Singleton<Social.SNManager>.instance.network.allInviteFriends);
        ArrayHelper.Shuffle(m_InviteFriends);
    }
    
    public FriendSlot.SData GetInviteSlotData()
    {
        if (m_InviteFriends.Count > 0)
        {
            return new FriendSlot.SData(null, m_InviteFriends[0]);
        }
        
        return new FriendSlot.SData(null, null);
    }
    
    /// <summary>
    /// Order of filling: the user, then every friend, then invites, then empty entries until
    /// visibleSlotsCount is reached. For example, with 5 visible, 1 friend and 4 invites, the list
    /// gets the user, the friend and invites 1 to 3. Friends are not capped, so the list can exceed
    /// visibleSlotsCount. The final sort then orders the entries by priority.
    /// </summary>
    public List<FriendSlot.SData> GetScrollPartData(int visibleSlotsCount)
    {
        var data = new List<FriendSlot.SData>(visibleSlotsCount);

        data.Add(new FriendSlot.SData(Singleton<User>.instance.playerData, null, true));
        
        foreach (var player in Singleton<User>.instance.friends)
        {
            data.Add(new FriendSlot.SData(player, null));
        }

        // Index 0 is skipped because GetInviteSlotData already shows that contact.
        for (int i = 1; i < m_InviteFriends.Count && data.Count < visibleSlotsCount; ++i)
        {
            data.Add(new FriendSlot.SData(null, m_InviteFriends[i]));
        }

        while (data.Count < visibleSlotsCount)
        {
            data.Add(new FriendSlot.SData(null, null));
        }

        data.Sort();
        
        return data;
    }
    
    public void AddSlot(FriendSlot slot)
    {
        m_Slots.Add(slot);
        slot.onClickHandler += onSlotClick;
    }
    
    /// <summary>
    /// Handlers are removed before the list is cleared, so destroyed slots no longer call back into
    /// this controller.
    /// </summary>
    public void ResetSlots()
    {
        UnsubscribeClickHandlers();
        m_Slots.Clear();
    }
    
    protected abstract void onPlayerSlotClick(FriendSlot slot);
    
    public virtual void OnAllSlotCreated()
    {
        
    }
    
    /// <summary>
    /// Returns the first tracked slot whose player id matches, or null. Invite and empty slots are
    /// skipped.
    /// </summary>
    public FriendSlot FindSlot(string a_playerID)
    {
        foreach (FriendSlot slot in m_Slots)
        {
            if (slot.data.player == null)
            {
                continue;
            }
            
            if (slot.data.player.id == a_playerID) {
                return slot;
            }
        }
        
        return null;
    }
    
    void UnsubscribeClickHandlers() 
    {
        foreach (FriendSlot slot in m_Slots)
        {
            slot.onClickHandler -= onSlotClick;
        }
    }
    
    void onSlotClick(FriendSlot slot)
    {
        if (slot.data.player != null)
        {
            onPlayerSlotClick(slot);
        }
        else
        {
            winSystem.WinHelper.ShowInviteWindow(slot.data.inviteFriend);
        }
    }
}
