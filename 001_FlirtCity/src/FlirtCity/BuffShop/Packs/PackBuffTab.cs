/*
 * A shop tab listing up to three item-pack offers from the ItemPacks action event, with a
 * countdown for that event. init creates the presenter and the shared info-card controller and
 * starts the timer. UpdateSlots builds the pack slots once and rebuilds them only when refill is
 * true. Emptiness is judged by asking the presenter for the current packs on each call.
 */
using System;
using System.Collections.Generic;
using ActionEventNS;
using UnityEngine;
using Bank;



namespace FlirtCity.BuffShop.Packs
{

public class PackBuffTab : BaseBuffTab
{
    /// <summary>
    /// Packs beyond the third are not shown; a warning is logged.
    /// </summary>
    const int MAX_SLOT_NUMBER = 3;

    public UILabel timeLabel;
    public UIGrid slotGrid;

    public PackBuffSlot slotPrefab;

    public BaseTimerView timerView;

    /// <summary>
    /// Null until init, so UpdateSlots does nothing before then.
    /// </summary>
    List<PackBuffSlot> mSlots;
    
    IPackBuffPresenter mPackPresenter;
    BuffInfoAnimationController mInfoAnimController;

    ActionEvent mPackItemsEvent;


    public override string emptyTabLabel {
        get { return "ET_PACK_TAB_EMPTY_MESSAGE"; }
    }

    public override bool onlyStorageTabLabel {
        get { return false; }
    }

    public override string storageButtonLabelKey {
        get { return string.Empty; }
    }

    public override Action storageButtonAction {
        get { return null; }
    }

    protected override void init(StorageWindowPresenter presenter, IBuffAction buffActionHandler)
    {
        base.init(presenter, buffActionHandler);

        mSlots = new List<PackBuffSlot>();
        mPackPresenter = new PackBuffTabPresenter();
        mInfoAnimController = new BuffInfoAnimationController();

        mPackItemsEvent = Singleton<User>.instance.actionEvents.GetActionEvent(ActionEvent.E_Type.ItemPacks);
        if (mPackItemsEvent != null)
        {
            // The timer reads the remaining time through GetTime, which needs the event; without
            // one the timer is never started.
            timerView.StartTimer(this.GetTime);
        }
    }

    int GetTime()
    {
        return mPackItemsEvent.GetTime();
    }

    public override void UpdateSlots(bool refill = false)
    {
        if (mSlots == null)
            return;

        // clear
        if (refill)
            ClearAllSlots();

        // Slots already built are kept; new packs appear only after a refill, e.g.
        // UpdateSlots(true).
        if (mSlots.Count > 0)
            return;

        // need create slots
        var parent = slotGrid.gameObject;
        var items = mPackPresenter.GetAllTabItems();
        if (items == null || items.Count == 0)
            return;

        var packItemsCount = items.Count;
        // Example: five packs give three slots and one warning.
        if (packItemsCount > MAX_SLOT_NUMBER)
        {
            Debug.LogWarningFormat("[PackBuffTab] to many pack items: {0}", packItemsCount);
            packItemsCount = MAX_SLOT_NUMBER;
        }

        for (int i = 0; i < packItemsCount; i++)
        {
            var slot = parent.AddChild(slotPrefab, true, true);
            slot.SetData(mPackPresenter, items[i], mInfoAnimController);
            mSlots.Add(slot);
        }

        slotGrid.Reposition();
    }

    public override bool HasItemsToShow(bool isShop)
    {
        // isShop is ignored; the answer is the same in shop and storage.
        return !IsEmpty();
    }

    public override bool IsEmpty()
    {
        if (mPackPresenter == null)
            return true;

        var items = mPackPresenter.GetAllTabItems();
        return items == null || items.Count == 0;
    }

    void ClearAllSlots()
    {
        slotGrid.gameObject.ClearChildren();
        mSlots.Clear();
        // Reset drops the controller's reference to a card on a removed slot.
        mInfoAnimController.Reset();
    }
}

}
