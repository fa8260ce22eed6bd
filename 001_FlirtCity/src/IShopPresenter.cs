/*
 * Presenter used by shop views. It supplies the slot container, icon prefab, state and display
 * flags, reacts to slot clicks, answers per-item status queries and decides the order of items.
 */
using UnityEngine;

public interface IShopPresenter {
	Slots.SlotsContainer GetSlotContainer();
	ScrollSeparatorController GetSeparatorController();
	ShopPresenter.EState GetState();
	bool GetNeedShowCloseButton();
	bool GetNeedShowSlotInfoButton();
	ItemIcon GetIconPrefab();
	int GetTabIndex();
	int GetShopId();
	void OnSlotClick(Slots.IShopSlotContent slot);
	void OnSlotButtonClick(Slots.IShopSlotContent slot);
	void OnSlotCloseClick(Slots.IShopSlotContent slot);
	bool IsOn(Item item);
	bool IsOwn(Item item);
	bool IsEquped(Item item);
	bool IsDisplayed(Item item);
	float GetSlotIconScale();
	int CompareItems(Item a, Item b);
	void UnlockItem(Transform button, Item item);
}
