/*
 * Drives a scrolling list of slot views whose content objects come from a pool and are attached to
 * a slot only while it should be visible in the clipping panel. Init must run first: it prepares
 * the container, the pool and a DragPanelController, whose show and hide events call EnableSlot
 * and DisableSlot with a slot index. Show rebuilds the slots from a data list, fills the first
 * visibleRowsCount * slotsInRow slots, then hands the slots to the drag controller, which attaches
 * and detaches content as the list scrolls. Slots and data share indices: slot i always displays
 * mData[i].
 */
using System;
using System.Collections.Generic;
using Slots;
using UnityEngine;

/// <summary>
/// Subclasses hook into Show through OnShowPreReposition, OnShow and OnShowEndPrivate, and can
/// change the content offsets by overriding InitOffset.
/// </summary>
public class BaseSlotsController : MonoBehaviour
{
    public BaseNGUISlot slotPrefab;

    public BaseSlotContent slotContentPrefab;
    public int visibleRowsCount;
    public int slotsInRow;
    public GameObject contentBank;

    public UIPanel mPanel;
    public UIScrollView mScroll;
    protected SlotsContainer mSlotsContainer;
    protected List<BaseNGUISlot> mSlots;
    /// <summary>
    /// Holds content instances parented under contentBank; EnableSlot and ShowSlotsContent take
    /// from it and DisableSlot gives back.
    /// </summary>
    private ParentPrefabPool<BaseSlotContent> mContentPool;
    protected List<BaseSlotData> mData;

    /// <summary>
    /// Offsets passed to every SetContent call; they stay zero unless a subclass overrides
    /// InitOffset.
    /// </summary>
    protected float mXofffset;
    protected float mYofffset;

    private DragPanelController mDragPanelController;

    public event Action OnShowEnd;
    
    /// <summary>
    /// Must be called before Show, Clear or the scroll helpers, since they all use the lists, pool
    /// and drag controller created here.
    /// </summary>
    public virtual void Init(SlotsContainer slotsContainer)
    {
        mSlotsContainer = slotsContainer;
        mSlotsContainer.gameObject.SetActive(true);
        mSlotsContainer.Init();

        InitOffset();

        mSlots = new List<BaseNGUISlot>();
        mData = new List<BaseSlotData>();

        mContentPool = new ParentPrefabPool<BaseSlotContent>(contentBank, slotContentPrefab);

        mDragPanelController = new DragPanelController();
        mDragPanelController.Init(mPanel, mScroll);
        // The controller reports slots by their index in mSlots; these subscriptions are removed
        // again in OnDestroy.
        mDragPanelController.OnSlotShow += EnableSlot;
        mDragPanelController.OnSlotHide += DisableSlot;
    }

    /// <summary>
    /// The null check covers an object that is destroyed without Init ever having run.
    /// </summary>
    protected void OnDestroy()
    {
        if (mDragPanelController != null)
        {
            mDragPanelController.OnSlotShow -= EnableSlot;
            mDragPanelController.OnSlotHide -= DisableSlot;

            mDragPanelController.OnDestroy();
        }
    }

    public void UpdateSlotsVisibility()
    {
        mDragPanelController.UpdateSlotsVisibility();
    }

    protected virtual void InitOffset()
    {
        mXofffset = 0;
        mYofffset = 0;
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnShowPreReposition()
    {
    }

    /// <summary>
    /// The drag controller is emptied before the old slot objects are destroyed, so no visibility
    /// pass indexes slots that no longer exist while the new ones are built.
    /// </summary>
    public virtual void Show(List<BaseSlotData> data, Action onContentShowed)
    {
        mScroll.ResetPosition();
        mContentPool.Flush();
        mDragPanelController.Clear();

        for (int i = 0; i < mSlots.Count; i++)
        {
            Destroy(mSlots[i].gameObject);
        }
        mSlots.Clear();

        mSlotsContainer.Reset();

        mData = data;
        IList<BaseNGUISlot> newSlots = mSlotsContainer.AddSlots(slotPrefab, mData);
        // mSlots was emptied above, so it holds only the slots for the current data.
        mSlots.AddRange(newSlots);

        // Hook order is fixed: pre-reposition hook, layout, OnShow, initial content, the caller's
        // callback, then OnShowEndPrivate.
        OnShowPreReposition();
        RepositionSlots();

        OnShow();
        ShowSlotsContent();

        SaveCalls.Call(onContentShowed);

        OnShowEndPrivate();

        // SetSlots takes IBaseSlot, so the slots are copied into a list of that type; SetSlots
        // also runs one visibility pass straight away.
        List<IBaseSlot> slots = new List<IBaseSlot>();
        for (int i = 0; i < mSlots.Count; i++)
        {
            slots.Add(mSlots[i]);
        }
        mDragPanelController.SetSlots(slots);
        
        // A second reset and layout after the visibility pass leaves the list at its start with
        // final positions before OnShowEnd is raised.
        mScroll.ResetPosition();
        RepositionSlots();
        SaveCalls.Call(OnShowEnd);
    }

    protected virtual void RepositionSlots()
    {
        mSlotsContainer.Reposition();
    }
    
    protected virtual void OnShowEndPrivate()
    {
    }

    /// <summary>
    /// Fills only the area visible at first. Example: 3 rows of 4 slots with 10 data items fills
    /// slots 0 to 9; with 20 items it fills 0 to 11, and the rest wait for EnableSlot.
    /// </summary>
    private void ShowSlotsContent()
    {
        for (int i = 0; i < visibleRowsCount * slotsInRow && i < mSlots.Count; i++)
        {
            BaseSlotContent content = mContentPool.GetObject();
            content.SetData(mData[i]);
            mSlots[i].SetContent(content, mXofffset, mYofffset);
        }
    }

    public void UpdateSlots()
    {
        for (int i = 0; i < mSlots.Count; i++)
        {
            mSlots[i].UpdateContent();
        }
    }

    /// <summary>
    /// Unlike Show, this also empties mData, which is the same list object the caller passed to
    /// Show, and clears the pool instead of flushing it.
    /// </summary>
    public virtual void Clear()
    {
        mDragPanelController.Clear();

        for (int i = 0; i < mSlots.Count; i++)
        {
            Destroy(mSlots[i].gameObject);
        }

        mSlotsContainer.Reset();
        mSlots.Clear();
        mData.Clear();

        mContentPool.Clear();
    }

    /// <summary>
    /// Detaches the slot's content, resets its position, deactivates it and returns it to the pool;
    /// the empty-list guard ignores events that arrive after the slots were cleared.
    /// </summary>
    private void DisableSlot(int index)
    {
        if (mSlots.Count == 0)
        {
            return;
        }

        BaseSlotContent content = mSlots[index].GetContent();
        mSlots[index].Clear();
        if (content != null)
        {
            content.transform.localPosition = Vector3.zero;
            content.DisableContent();
            content.gameObject.SetActive(false);
            mContentPool.ReturnObject(content);
        }
    }

    /// <summary>
    /// Takes content from the pool, activates it, attaches it with the offsets, then loads
    /// mData[index], so the slot and data indices must match.
    /// </summary>
    private void EnableSlot(int index)
    {
        if (mSlots.Count == 0 || mData.Count == 0)
        {
            return;
        }

        BaseSlotContent content = mContentPool.GetObject();
        content.gameObject.SetActive(true);
        mSlots[index].SetContent(content, mXofffset, mYofffset);
        content.SetData(mData[index]);
        content.OnContentUpdated();
    }

    /// <summary>
    /// Reapplies each item's disabled flag: an enabled slot loses its content first, then is hidden
    /// or shown, and after the new layout the drag controller's pass gives content back to the
    /// slots now in view.
    /// </summary>
    public void OnDataChanged()
    {
        mScroll.ResetPosition();

        for (int i = 0; i < mData.Count; i++)
        {
            BaseNGUISlot slot = mSlots[i];
            if (slot.isEnabled)
            {
                DisableSlot(i);
            }

            slot.gameObject.SetActive(!mData[i].disabled);
        }

        RepositionSlots();
        mScroll.ResetPosition();

        mDragPanelController.Update();
    }

    public IList<BaseSlotData> GetAllData()
    {
        // Returns the live list, not a copy, so changes made by the caller show up in later slot
        // updates.
        return mData;
    }

    public void ScrollToSlot(int index)
    {
        // A null result means there is no slot at that index, and nothing scrolls.
        BaseNGUISlot slot = mSlots.GetValueSave(index);
        if (slot == null)
        {
            return;
        }

        ScrollToPoint(slot.transform.position, true);
    }

    /// <summary>
    /// Converts the point into panel space and springs the panel so that its y becomes the negated
    /// local y, which brings the point to the panel's origin height; x and z stay unchanged.
    /// Example: a slot at local y -300 moves the panel to y 300.
    /// </summary>
    public void ScrollToPoint(Vector3 pos, bool globalPosition)
    {
        Vector3 local;
        if (globalPosition)
        {
            local = mPanel.cachedTransform.InverseTransformPoint(pos);
        }
        else
        {
            local = pos;
        }

        Vector3 target = mPanel.cachedTransform.localPosition;
        target.y = -local.y;
        SpringPanel.Begin(mPanel.cachedGameObject, target, 17f);
    }
}
