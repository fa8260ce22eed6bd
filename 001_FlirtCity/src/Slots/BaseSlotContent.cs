/*
 * Base types for list slots: BaseSlotData carries a disabled flag and a display name, and
 * BaseSlotContent is the pooled view that receives data, refreshes itself and is disabled when its
 * slot scrolls away.
 */
using UnityEngine;

namespace Slots
{
    public abstract class BaseSlotData
    {
        public bool disabled;

        protected BaseSlotData()
        {
        }

        public abstract string GetDataName();
    }

    public abstract class BaseSlotContent : MonoBehaviour
    {
        public virtual void OnContentUpdated()
        {
        }

        public abstract void SetData(BaseSlotData data);
        public abstract void UpdateContent();
        public abstract void DisableContent();

        public virtual bool isShouldBeEnabled
        {
            get { return false; }
        }
    }
}
