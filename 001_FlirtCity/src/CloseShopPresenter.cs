using System;
using System.Collections.Generic;
using Slots;
using UnityEngine;

/// <summary>
/// Presenter of the basket window shown when leaving a shop with tried items: it lists the items
/// to buy, buys one or all of them, or drops them. The shop's presenter does the work.
/// </summary>
public class CloseShopPresenter : IShopPresenter
{
	public event Action OnUpdate;

	private readonly ShopPresenter mShop;
	private SlotsContainer mSlotsContainer;

	public CloseShopPresenter(ShopPresenter shop)
	{
		mShop = shop;
	}

	/// <summary>
	/// The way back to the shop's tried items tab.
	/// </summary>
	public Action toBucket
	{
		get { return mShop.ToTriedItems; }
	}

	public bool showBucketButton
	{
		get { return mShop.tabsContent.NeedShowTryItems(); }
	}

	public void SetSlotsContainer(SlotsContainer container)
	{
		mSlotsContainer = container;
	}

	public List<Item> GetItems(bool addFreeItems)
	{
		return mShop.GetItemsToBuy(addFreeItems);
	}

	/// <summary>
	/// The window closes itself after a purchase, so no update is raised here.
	/// </summary>
	public bool BuyAllItems()
	{
		return mShop.BuyAllTriedItems();
	}

	public void ClearItems()
	{
		mShop.ClearTriedItems();
		SaveCalls.Call(OnUpdate);
	}

	/// <summary>
	/// The shop tells the basket when the tried items changed.
	/// </summary>
	public void OnTriedItemsChanged()
	{
		SaveCalls.Call(OnUpdate);
	}

	#region IShopPresenter

	public SlotsContainer GetSlotContainer() { return mSlotsContainer; }
	public ScrollSeparatorController GetSeparatorController() { return null; }
	public ShopPresenter.EState GetState() { return ShopPresenter.EState.Review; }
	public bool GetNeedShowCloseButton() { return true; }
	public bool GetNeedShowSlotInfoButton() { return false; }
	public ItemIcon GetIconPrefab() { return mShop.GetIconPrefab(); }
	public int GetTabIndex() { return mShop.GetTabIndex(); }
	public int GetShopId() { return mShop.GetShopId(); }
	public bool IsOn(Item item) { return mShop.IsOn(item); }
	public bool IsOwn(Item item) { return mShop.IsOwn(item); }
	public bool IsEquped(Item item) { return mShop.IsEquped(item); }
	public bool IsDisplayed(Item item) { return mShop.IsDisplayed(item); }
	public float GetSlotIconScale() { return mShop.GetSlotIconScale(); }
	public int CompareItems(Item a, Item b) { return mShop.CompareItems(a, b); }

	public void OnSlotClick(IShopSlotContent slot)
	{
	}

	public void OnSlotButtonClick(IShopSlotContent slot)
	{
		mShop.OnSlotButtonClick(slot);
		SaveCalls.Call(OnUpdate);
	}

	public void OnSlotCloseClick(IShopSlotContent slot)
	{
		Item item = slot.GetItem();
		if (item != null)
		{
			mShop.RemoveTriedItem(item);
		}
		SaveCalls.Call(OnUpdate);
	}

	public void UnlockItem(Transform button, Item item)
	{
		mShop.UnlockItem(button, item);
		SaveCalls.Call(OnUpdate);
	}

	#endregion
}
