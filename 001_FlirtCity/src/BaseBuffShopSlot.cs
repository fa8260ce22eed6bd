using UnityEngine;

/// <summary>
/// A slot of a buff tab bound to one consumable; buy and use go through the tab's action handler.
/// </summary>
public abstract class BaseBuffShopSlot : MonoBehaviour
{
	protected Consumable mItem;
	protected IBuffAction mBuffActionHandler;

	public Consumable item
	{
		get { return mItem; }
	}

	public virtual void Init(Consumable item, IBuffAction buffActionHandler, bool canBuy)
	{
		mItem = item;
		mBuffActionHandler = buffActionHandler;
		UpdateSlot();
	}

	public abstract void UpdateSlot();
}
