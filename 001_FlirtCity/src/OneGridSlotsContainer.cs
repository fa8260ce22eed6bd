/*
 * Implements SlotsContainer with a single UIGrid: AddSlots adds one prefab child per data item, in
 * data order and named from GetDataName; Reset removes all grid children; Reposition lays out the
 * grid. Init does nothing.
 */
using System.Collections.Generic;
using Slots;
using UnityEngine;

public class OneGridSlotsContainer : SlotsContainer
{
    public UIGrid grid;

    public override void Init()
    {
    }

    public override IList<BaseNGUISlot> AddSlots(BaseNGUISlot prefab, IList<BaseSlotData> data)
    {
        List<BaseNGUISlot> newSlots = new List<BaseNGUISlot>();

        foreach (BaseSlotData slotData in data)
        {
            BaseNGUISlot slot = grid.gameObject.AddChild(prefab);
            slot.name = slotData.GetDataName();

            newSlots.Add(slot);
        }

        return newSlots;
    }

    public override void Reposition()
    {
        grid.Reposition();
    }

    public override void Reset()
    {
        grid.gameObject.ClearChildren();
    }
}
