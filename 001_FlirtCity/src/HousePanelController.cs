/*
 * Friends-panel controller that tracks whose house is being visited, with null meaning home. Slot
 * clicks, GoHome and the end of slot creation all go through onUpdateSlots. It clears the previous
 * visiting slot, marks the new one, sends a request when the main bot friend is visited, and
 * reports the id to the callback.
 */
using System;

public class HousePanelController : FriendsPanelController
{
    Action<string> m_OnMoveToPlayer;
    string   	   m_VisitFriendID;
    
    public HousePanelController(Action<string> aOnMoveToPlayer, string aVisitFriendID = null)
    {
        m_OnMoveToPlayer = aOnMoveToPlayer;
        m_VisitFriendID  = aVisitFriendID;
    }
    
    public void GoHome()
    {
        onUpdateSlots(null);
    }
    
    public override void OnAllSlotCreated()
    {
        onUpdateSlots(m_VisitFriendID);
    }
    
    protected override void onPlayerSlotClick(FriendSlot slot)
    {
        // Clicking the user's own slot means going home.
        onUpdateSlots(slot.data.isUser ? null : slot.data.player.id);
    }
    
    void onUpdateSlots(string visitPlayerID)
    {
        // With an unchanged id, the previous slot is not cleared, but the slot is still marked and
        // the callback still fires. This lets OnAllSlotCreated apply the constructor's id to
        // freshly built slots.
        if (visitPlayerID != m_VisitFriendID)
        {
            if (!string.IsNullOrEmpty(m_VisitFriendID))
            {
                FriendSlot prevSlot = FindSlot(m_VisitFriendID);
                prevSlot.SetIsVisiting(false);
            }
            
            m_VisitFriendID = visitPlayerID;
        }
        
        if (!string.IsNullOrEmpty(m_VisitFriendID))
        {
            FriendSlot slot = FindSlot(m_VisitFriendID);
            slot.SetIsVisiting(true);
            
            if (m_VisitFriendID == Singleton<User>.instance.mainBotFriend.id)
            {
                SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.visitBot);
            }
        }
        
        SaveCalls.Call(m_OnMoveToPlayer, m_VisitFriendID);
    }
}
