/*
 * Slot contract: a drag-over check for a transform, the slot's widget, and enabled-state flags.
 */
using UnityEngine;

public interface IBaseSlot {
	bool IsDraggedNow(Transform dragObject);
	UIWidget GetWidget();
	bool isEnabled { get; }
	bool isShouldBeEnabled { get; }
}
