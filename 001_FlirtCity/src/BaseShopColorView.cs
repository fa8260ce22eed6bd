using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A strip of colour slots in a shop. Subclasses build the slots; the base marks the selected one.
/// </summary>
public abstract class BaseShopColorView : MonoBehaviour
{
	public UIGrid slotsContainer;

	protected List<BaseColorSlot> mSlots = new List<BaseColorSlot>();

	public abstract void UpdateSlots(bool onlySelection);

	protected abstract void SelectSlot(BaseColorSlot slot);

	/// <summary>
	/// Marks the first selected slot; with none selected nothing moves.
	/// </summary>
	protected void UpdateSelect()
	{
		foreach (BaseColorSlot slot in mSlots)
		{
			if (slot.IsSelected())
			{
				SelectSlot(slot);
				return;
			}
		}
	}
}
