using UnityEngine;

/// <summary>
/// Base of an item's icon in the shops; subclasses draw the item given by SetData.
/// </summary>
public abstract class ItemIcon : MonoBehaviour
{
	protected Item m_Item;

	protected abstract void onInit();

	protected abstract void onUpdate();

	protected void Awake()
	{
		onInit();
	}

	public void SetData(Item item)
	{
		m_Item = item;
		onUpdate();
	}
}
