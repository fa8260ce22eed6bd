/*
 * Keeps one slot per consumable to show and reconciles the slots against the item list on each
 * refresh. Slots whose item dropped out are destroyed, kept slots refresh, and missing ones are
 * created from slotPrefab. Subclasses give the items and the show filter, and may hook the start
 * and end of init, the end of an update and each added slot. UpdateSlots does nothing before the
 * first Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A buff tab that lists one slot per consumable to show. The shop (canBuy) lists what can be
/// bought, the storage what the player owns; slots of items no longer shown are removed.
/// </summary>
public abstract class BaseBuffSlotContainer : BaseBuffTab
{
	public BaseBuffShopSlot slotPrefab;
	public Transform slotsParent;

	protected List<BaseBuffShopSlot> mSlots = new List<BaseBuffShopSlot>();

	protected bool canBuy
	{
		// Without a presenter this counts as storage, so nothing is buyable.
		get { return mPresenter != null && !mPresenter.isStorage; }
	}

	protected bool canOpenShow
	{
		get { return mPresenter != null && mPresenter.canOpenShow; }
	}

	protected abstract List<Item> getAllItems(bool isShop);
	protected abstract bool isNeedShow(Item inData);
	protected virtual void onStartInit() { }
	protected virtual void onFinishInit() { }
	protected virtual void onFinishUpdate() { }
	protected virtual void onAddSlot(BaseBuffShopSlot inSlot) { }

	protected override void init(StorageWindowPresenter presenter, IBuffAction buffActionHandler)
	{
		base.init(presenter, buffActionHandler);

		onStartInit();
		RefreshSlots();
		onFinishInit();
	}

	public override void UpdateSlots(bool refill = false)
	{
		if (!isInited)
			return;

		// A refill destroys every slot, so RefreshSlots creates and inits all of them anew instead
		// of only refreshing them.
		if (refill)
			ClearSlots();

		RefreshSlots();
		onFinishUpdate();
	}

	public override bool HasItemsToShow(bool isShop)
	{
		// Unlike RefreshSlots, this also counts items that are not Consumables, so it can be true
		// for an item that would get no slot.
		List<Item> items = getAllItems(isShop);
		for (int i = 0; i < items.Count; i++)
		{
			if (isNeedShow(items[i]))
				return true;
		}
		return false;
	}

	public override bool IsEmpty()
	{
		return mSlots.Count == 0;
	}

	public List<BaseBuffShopSlot> GetSlots()
	{
		return mSlots;
	}

	public BaseBuffShopSlot FindSlot(int itemId)
	{
		for (int i = 0; i < mSlots.Count; i++)
		{
			if (mSlots[i].item != null && mSlots[i].item.id == itemId)
				return mSlots[i];
		}
		return null;
	}

	void RefreshSlots()
	{
		List<Consumable> toShow = new List<Consumable>();
		List<Item> items = getAllItems(canBuy);
		for (int i = 0; i < items.Count; i++)
		{
			Consumable consumable = items[i] as Consumable;
			if (consumable != null && isNeedShow(consumable))
				toShow.Add(consumable);
		}

		// Slots whose item is no longer shown go away; the rest are refreshed.
		for (int i = mSlots.Count - 1; i >= 0; i--)
		{
			// Walking from the end lets RemoveAt run without skipping the next slot.
			if (!toShow.Contains(mSlots[i].item))
			{
				// Deactivated first because Destroy only takes effect at the end of the frame.
				mSlots[i].gameObject.SetActive(false);
				Destroy(mSlots[i].gameObject);
				mSlots.RemoveAt(i);
			}
			else
			{
				mSlots[i].UpdateSlot();
			}
		}

		for (int i = 0; i < toShow.Count; i++)
		{
			// Matching is by item id, so if the list names one id twice it still gets a single
			// slot.
			if (FindSlot(toShow[i].id) != null)
				continue;

			// Falls back to the tab's own object when no slotsParent is set.
			GameObject parent = slotsParent != null ? slotsParent.gameObject : gameObject;
			BaseBuffShopSlot slot = GameObjectUtils.AddChild<BaseBuffShopSlot>(parent, slotPrefab);
			slot.Init(toShow[i], mBuffActionHandler, canBuy);
			mSlots.Add(slot);
			onAddSlot(slot);
		}
	}

	void ClearSlots()
	{
		for (int i = 0; i < mSlots.Count; i++)
		{
			mSlots[i].gameObject.SetActive(false);
			Destroy(mSlots[i].gameObject);
		}
		mSlots.Clear();
	}
}
