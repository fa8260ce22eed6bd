/*
 * Keeps the quest panel's pooled slot views in step with a list of quests. UpdateQuestSlots reuses
 * the slot already bound to each quest id, takes a pooled slot for each new id, and returns slots
 * that are no longer needed. The grid sorts slots by quest priority, highest first. When a quest
 * enters its reward state, its id is stored and its slot is removed later through a single call
 * from the event dispatcher. Reposition sizes the panel for at most four slots and hides the panel
 * when there are none.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

using Statistics;

using RalviTraUtils;
using SimpleJSON;

public class QuestPanelSceneLogic : MonoBehaviour
{
    const float GRID_MARGINE = 40f;
    const int MAX_VISIBLE_SLOTS_COUNT = 4;

    public GameObject questSlotsContainer;
    public GameObject questSlotPrefab;
    public UIGrid questSlotsContainerGrid;
    public UIWidget gridBoundsWidget;
    public UIScrollView scrollView;
    public ContentScrollWithArrows contentScroll;

    Dictionary<int, QuestSlot> mQuestSlots;
    ParentPrefabPool<QuestSlot> mSlotPool;
	
	/// <summary>
	/// Id of the quest whose slot is hidden. UpdateQuestSlots also skips this id. Only one id is
	/// kept, so a newer reward-state quest replaces the earlier one.
	/// </summary>
	int mQuestToHide;
	
	private void Awake()
	{
        mSlotPool = new ParentPrefabPool<QuestSlot>(questSlotsContainer.gameObject, questSlotPrefab.GetComponent<QuestSlot>(), true, false);
        mQuestSlots = new Dictionary<int, QuestSlot>();
        // The grid's Reposition uses this custom sort.
        questSlotsContainerGrid.onCustomSort += SortQuestSlots;
		
		Singleton<Quests>.instance.OnQuestInRewardState += HideSlotAndUpdate;
	}
    
    private void OnDestroy()
    {
        Singleton<Quests>.instance.OnQuestInRewardState -= HideSlotAndUpdate;
    }

	public void UpdateQuestSlots(IEnumerable<Quests.Data> questsIterator)
    {
        scrollView.ResetPosition();
        
        gameObject.SetActive(true);
        
        var tempQuestSlots = new Dictionary<int, QuestSlot>();
        
        foreach(Quests.Data quest in questsIterator)
        {
		    if (mQuestToHide == quest.id)
			{
				continue;
			}
			
            // A reused slot is taken out of mQuestSlots. After the loop, only slots for quests
            // missing from the new list are left there.
            var slot = FindSlot(quest.id);
            if (slot == null)
            {
                slot = mSlotPool.GetObject();
                slot.gameObject.SetActive(true);
            }
            else
            {
                mQuestSlots.Remove(quest.id);
            }
            
            slot.SetData(quest);
            // Dictionary.Add throws if the input lists the same quest id twice.
            tempQuestSlots.Add(quest.id, slot);
        }
        
        // The leftover slots belong to quests that are no longer listed, so they are hidden and
        // returned to the pool.
        foreach(var slot in mQuestSlots)
        {
            slot.Value.gameObject.SetActive(false);
            mSlotPool.ReturnObject(slot.Value);
        }
        
        mQuestSlots.Clear();
        mQuestSlots = tempQuestSlots;
        
        Reposition();

        scrollView.ResetPosition();
    }
    
    public void UpdateQuestSlotsData()
    {
        foreach(var slot in mQuestSlots)
        {
            slot.Value.UpdateData();
        }
    }
    
	public void HideSlotAndUpdate(int id)
	{
		mQuestToHide = id;
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(RemoveNotNeededSlots, false);
	}
	
	void RemoveNotNeededSlots()
	{
		// If no slot has this id, for example because UpdateQuestSlots already skipped it, nothing
		// changes.
		var slot = FindSlot(mQuestToHide);
		if (slot != null)
		{
			slot.gameObject.SetActive(false);
			mSlotPool.ReturnObject(slot);
			mQuestSlots.Remove(mQuestToHide);
			Reposition();
		}
	}
    
    QuestSlot FindSlot(int id)
    {
        foreach(var slot in mQuestSlots) 
        {
            // Matches on the quest id stored in the slot, not on the dictionary key, and skips
            // null slots.
            if (slot.Value != null && slot.Value.quest.id == id)
            {
                return slot.Value;
            }
        }
        
        return null;
    }
    
	[ContextMenu("Reposition")]
    void Reposition()
    {
        // Example: with 6 grid children only 4 count as visible. With a cellHeight of 100, the
        // bounds widget height becomes 40 + 400 = 440.
        int visibleSlotsCount = Mathf.Min(MAX_VISIBLE_SLOTS_COUNT, questSlotsContainerGrid.GetChildList().Count);
        
        if (visibleSlotsCount == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            
            questSlotsContainerGrid.Reposition();
            
            float gridHeight = visibleSlotsCount * questSlotsContainerGrid.cellHeight;
            gridBoundsWidget.height = Mathf.RoundToInt(GRID_MARGINE + gridHeight);
        }
		
		// The scroll arrows are set up even when the count is zero.
		contentScroll.Init(visibleSlotsCount);
    }
    
    static private int SortQuestSlots(Transform x, Transform y)
    {
        QuestSlot slot1 = x.GetComponent<QuestSlot>();
        QuestSlot slot2 = y.GetComponent<QuestSlot>();

        // The arguments are compared in reverse order so higher priority comes first. For example,
        // priorities 5 and 2 sort as 5, then 2.
        return slot2.quest.priority.CompareTo(slot1.quest.priority);
    }
}
