using System.Collections.Generic;
using UnityEngine;

namespace Slots
{
    /// <summary>
    /// Lays out the slots of a BaseSlotsController: makes one slot per data entry, repositions them
    /// and removes them all.
    /// </summary>
    public abstract class SlotsContainer : MonoBehaviour
    {
        public abstract void Init();

        public abstract IList<BaseNGUISlot> AddSlots(BaseNGUISlot prefab, IList<BaseSlotData> data);

        public abstract void Reposition();

        public abstract void Reset();
    }
}
