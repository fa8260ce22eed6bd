/*
 * Abstract contract for slot drawers: Init once, Draw a Furniture item, Reset to clear, and raise
 * OnDrawFinished when drawing completes.
 */
using UnityEngine;

namespace House.DrawerSystem
{
	public abstract class HouseSlotDrawer : MonoBehaviour
	{
		public abstract event System.Action OnDrawFinished;

		public abstract void Init();
		public abstract void Draw(Furniture item);
		public abstract void Reset();
	}
}
