/*
 * Builds and refreshes the row of friend slots, handing data and click handling to an
 * IFriendsPanelController. Slots are built only once both the scene init has run and a controller
 * has been set, in either order: whichever of init and SetController comes second calls Init.
 * SetupSlots puts one invite slot in its own container, then fills the grid with data sized to the
 * cells that fit in the view. When the social friend list reloads, all slots are destroyed, the
 * controller's invite list is refreshed and the slots are rebuilt. ScrollTo scrolls to a player's
 * slot and reports completion at most once.
 */
using System;
using UnityEngine;

public class FriendsPanel : SingleSceneBehaviour<FriendsPanel>
{
    public FriendSlot             slotPrefab;
    public GameObject             inviteSlotCont;
    public UIScrollView           scrollView;
    public UIGrid                 slotGrid;
    public ContentScrollWithArrows arrowsScroll;
    
    IFriendsPanelController       _controller;
    FriendSlot                    _inviteSlot;
    bool                          _inited = false;
    Action                        _onScrollComplete;
    
    protected override void clear()
    {
        CleanupCallbacks();
    }
    
    protected override void init()
    {
        SetupCallbacks();
        _inited = true;

        if (_controller != null)
        {
            Init();
        }
    }
    
    public void SetController(IFriendsPanelController a_controller)
    {
        _controller = a_controller;

        if (_inited)
        {
            Init();
        }
    }
    
    public FriendSlot FindSlot(string a_playerID)
    {
        return _controller.FindSlot(a_playerID);
    }
    
    public void ScrollTo(string a_playerID, Action a_onComplete)
    {
        FriendSlot slot = _controller.FindSlot(a_playerID);
        // With no slot for that player, the callback runs at once, synchronously, and nothing
        // scrolls.
        if (slot == null)
        {
            a_onComplete();
            return;
        }
        
        int slotIndex = slotGrid.GetIndex(slot.transform);
        // Only one pending callback is kept, so a second ScrollTo replaces the first callback.
        _onScrollComplete = a_onComplete;
        arrowsScroll.ScrollTo(slotIndex, false, OnScrollComplete);
    }
    
    public void ClearScrollCallback()
    {
        _onScrollComplete = null;
    }
    
    void OnScrollComplete()
    {
        if (_onScrollComplete != null)
        {
            // The field is cleared before the call so the callback fires only once, and a ScrollTo
            // made from inside it can store a new callback.
            Action onScrollComplete = _onScrollComplete;
            _onScrollComplete = null;
            onScrollComplete();
        }
    }
    
    void Init()
    {
        SetupSlots();
    }
    
    void SetupCallbacks()
    {
        GameEventsDispatcher.OnSocialFriendListLoaded += OnFriendListUpdated;
    }
    
    void CleanupCallbacks()
    {
        GameEventsDispatcher.OnSocialFriendListLoaded -= OnFriendListUpdated;
    }
    
    void OnFriendListUpdated()
    {
        // The friend list event can arrive before any controller is set.
        if (_controller == null)
        {
            return;
        }
        CleanupSlots();
        _controller.UpdateListOfFriendsToInvite();
        SetupSlots();
    }
    
    void CleanupSlots()
    {
        _controller.ResetSlots();
        
        GameObjectUtils.ClearChildren(inviteSlotCont);
        _inviteSlot = null;
        
        GameObject cont = slotGrid.gameObject;
        GameObjectUtils.ClearChildren(cont);
        _inviteSlot = null;
    }
    
    void SetupSlots()
    {
        _inviteSlot = GameObjectUtils.AddChild<FriendSlot>(inviteSlotCont, slotPrefab);
        _inviteSlot.SetData(_controller.GetInviteSlotData());
        _controller.AddSlot(_inviteSlot);
        scrollView.ResetPosition();
        
        // This is the number of whole cells that fit across the view. For example, a 600-wide view
        // with 120-wide cells gives 5.
        int    visibleCount = Mathf.RoundToInt(scrollView.panel.GetViewSize().x / slotGrid.cellWidth);
        
        var    scrollData   = _controller.GetScrollPartData(visibleCount);
        GameObject cont         = slotGrid.gameObject;
        // The running index goes to SetData, which uses it for the "index + 1" label and the frame
        // tint. It counts only grid slots, so the invite slot takes the default index 0.
        int    npc          = 0;
        foreach (var data in scrollData)
        {
            FriendSlot slot = GameObjectUtils.AddChild<FriendSlot>(cont, slotPrefab);
            slot.SetData(data, npc);
            _controller.AddSlot(slot);
            npc++;
        }
        
        slotGrid.Reposition();
        scrollView.ResetPosition();
        
        arrowsScroll.Init(visibleCount);
        
        _controller.OnAllSlotCreated();
    }
}
