/*
 * UpdateData ignores its item and destroys the three debug labels. Passing each field by ref nulls
 * it, so later calls skip labels already destroyed.
 */
using UnityEngine;

namespace Slots
{
    public class ShopSlotDebugInfo : MonoBehaviour
    {
        public UILabel itemServerId;
        public UILabel itemXmlId;
        public UILabel itemLevel;
		
		public void UpdateData(Item item)
        {
            DestroyLabel(ref itemXmlId);
            DestroyLabel(ref itemLevel);
            DestroyLabel(ref itemServerId);
        }
		
		void DestroyLabel(ref UILabel label)
		{
			if (label != null)
			{
				Destroy(label.gameObject);
				label = null;
			}
		}
    }
}
