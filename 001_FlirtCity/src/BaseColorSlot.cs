/*
 * Abstract Unity component for shop slot content; every member is abstract, so subclasses supply
 * all item, data and selection behavior.
 */
using Slots;
using UnityEngine;

public abstract class BaseColorSlot : MonoBehaviour, IShopSlotContent
{
	public abstract Item GetItem();

	public abstract BaseSlotData GetData();

	public abstract Transform GetButtonTransf();

	public abstract bool IsSelected();

	public abstract void Select();

	public abstract void Deselect();
}
