using System;
using System.Collections.Generic;
using botDrawerSystem;
using ItemsTrySystem;
using Scene.History;
using Slots;
using UnityEngine;

/// <summary>
/// Logic of the cloth shop scene: tabs of items for the player's sex and level, trying items on the
/// character, buying them, and the basket of tried items that is offered when leaving. The local
/// items model changes at once; the server gets the same request and its answer is the truth.
/// Subclasses are the wardrobe and the beauty shop.
/// </summary>
public class ShopPresenter : ObjectsLoadingManager, IShopPresenter, ISHObject
{
	public enum EState
	{
		Buy,
		TryOn,
		Sell,
		Review,
		Tutorial,
		OrganShop,
		OrganShopTut
	}

	[Serializable]
	public class ShopParams
	{
		public UIGrid TabIconsPrefab;
	}

	public ShopParams shopParams;
	public ShopTabsLogic tabsLogic;
	public SlotContainer slotsController;
	public SlotsContainer slotsGrid;
	public ScrollSeparatorController separatorController;
	public ItemIcon iconPrefab;
	public float slotIconScale = 1f;
	public ShopBotPreview botPreview;
	public UserBotDrawer botDrawer;
	public BucketInfoView bucketInfoView;
	public TutShopContinueButton continueButton;
	public ShopButtonsBehavier buttonsBehavier;
	public winSystem.ShopCloseWindow closeWindow;
	public winSystem.UnlockWindow unlockWindow;
	public FlirtCity.ShowRoom.ShowRoomViewsController showRoomViews;

	public int startTab;
	public bool characterCreationMode;
	public string continueButtonLabel = "ET_CONTINUE";
	public bool showStatisticsButton = true;

	protected BotDrawerData mModel;
	protected EState mState;
	protected int mShopId;
	private Func<Transform> mTabsInstanceGetter;
	private CloseShopPresenter mClosePresenter;
	private RequestCounter mRequests;
	private bool mInited;

	public ShopTabsContent tabsContent { get; private set; }

	public Player player
	{
		get { return Singleton<User>.instance.playerData; }
	}

	public virtual bool wardrobeMode
	{
		get { return false; }
	}

	public virtual bool showBucketInfo
	{
		get { return !characterCreationMode; }
	}

	#region scene start

	protected override void OnSceneLoadFinish()
	{
		mModel = new BotDrawerData(player);
		mRequests = new RequestCounter(true);
		mRequests.OnRequestsCompleted += OnUserChanged;
		// The scene's history part may choose the tab, the shop or the tutorial before the tabs
		// are built.
		Singleton<SceneTeleporter>.instance.OnSceneHistoryObjectLoaded(this);
		mState = GetStartState();
		tabsContent = CreateTabsContent();

		slotsController.Init(this);
		if (botPreview != null)
		{
			botPreview.Init(this, botDrawer);
		}
		if (bucketInfoView != null)
		{
			bucketInfoView.Init(this, OnBucketClick);
		}
		if (continueButton != null)
		{
			continueButton.Init(this);
		}
		// The show room scene shows the sets through this shop.
		if (showRoomViews != null)
		{
			showRoomViews.Init(new FlirtCity.ShowRoom.ShowRoomPresenter(this));
		}
		if (buttonsBehavier != null)
		{
			buttonsBehavier.Init(TryCloseShop);
		}
		// The scene's own windows are the ones the window manager shows for their types.
		if (unlockWindow != null)
		{
			unlockWindow.Init(this);
			Singleton<winSystem.WinManager>.instance.RegisterWindow(unlockWindow);
		}
		if (closeWindow != null)
		{
			mClosePresenter = new CloseShopPresenter(this);
			closeWindow.SetPresenter(mClosePresenter);
			closeWindow.OnExit += ExitShop;
			Singleton<winSystem.WinManager>.instance.RegisterWindow(closeWindow);
		}

		Singleton<User>.instance.tryedItemsFasade.OnUpdate += OnTriedItemsUpdate;
		Singleton<User>.instance.OnResourcesChange += OnUserChanged;

		mInited = true;
		tabsLogic.Init(this, OpenTab);
		UpdateBot();

		OnShopStarted();
		if (botDrawer != null)
		{
			RegisterLoadableObject(botDrawer);
		}
		mainPartFinished = true;
	}

	protected void OnDestroy()
	{
		if (!mInited)
		{
			return;
		}
		Singleton<User>.instance.tryedItemsFasade.OnUpdate -= OnTriedItemsUpdate;
		Singleton<User>.instance.OnResourcesChange -= OnUserChanged;
		// Answers still on the way must not reach a shop that is gone.
		if (mRequests.inProgress)
		{
			mRequests.Clear();
		}
		if (unlockWindow != null)
		{
			Singleton<winSystem.WinManager>.instance.UnregisterWindow(unlockWindow);
		}
		if (closeWindow != null)
		{
			Singleton<winSystem.WinManager>.instance.UnregisterWindow(closeWindow);
		}
	}

	protected virtual EState GetStartState()
	{
		return characterCreationMode ? EState.Tutorial : EState.Buy;
	}

	protected virtual ShopTabsContent CreateTabsContent()
	{
		ClothTabsContent content = characterCreationMode ? new ClothTutTabsContent() : new ClothTabsContent();
		content.SetShopID(mShopId);
		return content;
	}

	protected virtual void OnShopStarted()
	{
		if (characterCreationMode)
		{
			CharacterCreationPresenter.instance.EnterClothShop();
		}
	}

	#endregion

	#region ISHObject

	/// <summary>
	/// "shop/&lt;shop&gt;/&lt;tab&gt;" for a shop, "tut/&lt;tab&gt;" in the tutorial.
	/// </summary>
	public virtual SHData GetCurrentState()
	{
		int tab = tabsLogic != null && mInited ? tabsLogic.GetIconIndex() : startTab;
		return new SHData((characterCreationMode ? "tut" : "shop/" + mShopId) + "/" + tab);
	}

	/// <summary>
	/// Takes a tab number or name, "shop/&lt;shop&gt;[/&lt;tab&gt;]" or "tut[/&lt;tab&gt;]". A
	/// state applied after the start reopens the shop's tab list.
	/// </summary>
	public virtual void ApplyState(SHData a_state, bool a_sceneStart)
	{
		if (a_state == null || string.IsNullOrEmpty(a_state.data))
		{
			return;
		}
		string[] parts = a_state.data.Split('/');
		string tab = parts[parts.Length - 1];
		if (parts[0] == "tut")
		{
			characterCreationMode = true;
			tab = parts.Length > 1 ? parts[1] : "0";
		}
		else if (parts[0] == "shop")
		{
			int.TryParse(parts.Length > 1 ? parts[1] : "0", out mShopId);
			tab = parts.Length > 2 ? parts[2] : "0";
		}
		int tabIndex;
		if (int.TryParse(FlirtCity.Navigation.SceneTabIdConverter.ShopSubSceneToNumericId(tab), out tabIndex))
		{
			startTab = tabIndex;
		}
		if (!a_sceneStart && mInited)
		{
			OpenTab(startTab, false);
		}
	}

	#endregion

	#region tabs and view

	public void SetTabsInstanceGetter(Func<Transform> getter)
	{
		mTabsInstanceGetter = getter;
	}

	/// <summary>
	/// Shows the items of a tab; an empty tab shows its message.
	/// </summary>
	protected virtual void OpenTab(int index, bool isTriedTab)
	{
		List<Item> items = tabsContent.GetTabContent(index);
		if (items == null)
		{
			items = new List<Item>();
		}
		if (tabsLogic.emptyTabLabel != null)
		{
			tabsLogic.emptyTabLabel.SetActive(items.Count == 0);
		}
		slotsController.ShowItems(items);
		MarkSeen(items);
	}

	/// <summary>
	/// Items shown in a tab count as seen, so their "new" marks clear, as in the house shop.
	/// </summary>
	private static void MarkSeen(List<Item> items)
	{
		UserNewItemsInfo newItems = Singleton<User>.instance.newItemsInfo;
		foreach (Item item in items)
		{
			UserNewItemsInfo.E_Type type = newItems.ItemTypeToNewItemType(item.type);
			if (newItems.IsNew(type, item.id))
			{
				newItems.RemoveItem(type, item.id);
			}
		}
	}

	public IEnumerable<Item> GetDisplayedItems()
	{
		return mModel.GetDisplayedItems();
	}

	protected void UpdateBot()
	{
		if (botPreview != null)
		{
			botPreview.UpdateAll();
		}
		else if (botDrawer != null)
		{
			botDrawer.DrawBot(GetDisplayedItems());
		}
	}

	/// <summary>
	/// Redraws the character and the slots after the model changed.
	/// </summary>
	protected virtual void OnModelChanged(bool onlySelection)
	{
		UpdateBot();
		slotsController.UpdateSlots(onlySelection);
	}

	private void OnTriedItemsUpdate()
	{
		if (botPreview != null)
		{
			botPreview.UpdateAll();
		}
		if (mClosePresenter != null)
		{
			mClosePresenter.OnTriedItemsChanged();
		}
		if (tabsLogic.isTriedTab())
		{
			tabsLogic.ReopenTab();
		}
	}

	/// <summary>
	/// The server's answer is the truth: once no request of this shop is pending, the model is
	/// rebuilt from the player's items with the tried items kept on.
	/// </summary>
	private void OnUserChanged()
	{
		if (mRequests.inProgress || mModel.IsMatch(player))
		{
			return;
		}
		List<Item> tried = new List<Item>();
		foreach (Item item in mModel.GetDisplayedItems())
		{
			if (!mModel.IsEquiped(item))
			{
				tried.Add(item);
			}
		}
		mModel.Reset(player.GetAllEquiped(), player.GetAllInventory());
		foreach (Item item in tried)
		{
			if (!mModel.HasItem(item))
			{
				mModel.TryItem(item);
			}
		}
		OnModelChanged(false);
	}

	#endregion

	#region IShopPresenter

	public SlotsContainer GetSlotContainer() { return slotsGrid; }
	public ScrollSeparatorController GetSeparatorController() { return separatorController; }
	public EState GetState() { return mState; }
	public virtual bool GetNeedShowCloseButton() { return false; }
	public virtual bool GetNeedShowSlotInfoButton() { return mState == EState.Buy; }
	public ItemIcon GetIconPrefab() { return iconPrefab; }
	public int GetTabIndex() { return tabsLogic.GetIconIndex(); }
	public int GetShopId() { return mShopId; }
	public float GetSlotIconScale() { return slotIconScale; }

	public bool IsOn(Item item) { return mModel.IsOn(item); }
	public bool IsOwn(Item item) { return mModel.HasItem(item); }
	public bool IsEquped(Item item) { return mModel.IsEquiped(item); }
	public bool IsDisplayed(Item item) { return mModel.IsDisplayed(item); }

	/// <summary>
	/// Tried items first, in the order they were tried; then cheaper before dearer, lower level
	/// before higher.
	/// </summary>
	public virtual int CompareItems(Item a, Item b)
	{
		int result = CompareTryOrder(a, b);
		if (result != 0)
		{
			return result;
		}
		result = a.level.CompareTo(b.level);
		if (result != 0)
		{
			return result;
		}
		result = a.GetPriceInGold().CompareTo(b.GetPriceInGold());
		return result != 0 ? result : a.id.CompareTo(b.id);
	}

	public virtual void OnSlotClick(IShopSlotContent slot)
	{
		ShopSlotData data = slot.GetData() as ShopSlotData;
		if (data != null && data.tag == ClothShopDefines.WARDROBE_TO_SHOP_BUTTON_EXTRA_DATA)
		{
			Singleton<SceneTeleporter>.instance.GoByShortcut("shop");
			return;
		}
		Item item = slot.GetItem();
		if (item == null)
		{
			return;
		}
		ChangeItemDisplaying(item);
	}

	public virtual void OnSlotButtonClick(IShopSlotContent slot)
	{
		Item item = slot.GetItem();
		if (item == null)
		{
			return;
		}
		if (IsOwn(item) || mState == EState.Tutorial)
		{
			ChangeItemDisplaying(item);
			return;
		}
		TryToBuy(item);
	}

	public virtual void OnSlotCloseClick(IShopSlotContent slot)
	{
		Item item = slot.GetItem();
		if (item != null && mModel.IsDisplayed(item) && !mModel.IsEquiped(item))
		{
			UntryItem(item);
		}
	}

	/// <summary>
	/// Buying from the unlock window pays the gold unlock price.
	/// </summary>
	public void UnlockItem(Transform button, Item item)
	{
		BuyItem(item);
	}

	#endregion

	#region items

	/// <summary>
	/// Owned and worn: taken off (or the tried items hiding it come off). Owned but in the
	/// wardrobe: put on. Not owned: tried on or taken off again.
	/// </summary>
	protected void ChangeItemDisplaying(Item item)
	{
		if (mModel.HasItem(item))
		{
			if (mModel.IsEquiped(item))
			{
				if (mModel.IsDisplayed(item))
				{
					mModel.DropAndUntryItem(item);
					Send(RequestBehaviour.Requests.itemDropAndUntry, item.id);
				}
				else
				{
					foreach (Item tried in mModel.GetItemsToUntry(item))
					{
						UntryItem(tried);
					}
				}
			}
			else
			{
				mModel.UseAndTryItem(item);
				Send(RequestBehaviour.Requests.itemUseAndTry, item.id);
			}
			OnModelChanged(true);
		}
		else if (mModel.IsDisplayed(item))
		{
			UntryItem(item);
		}
		else
		{
			TryItem(item);
		}
	}

	protected void TryItem(Item item)
	{
		mModel.TryItem(item);
		Send(RequestBehaviour.Requests.itemTry, item.id);
		if (botPreview != null)
		{
			botPreview.OnItemTry(item);
		}
		OnModelChanged(true);
	}

	protected void UntryItem(Item item)
	{
		mModel.UntryItem(item);
		Send(RequestBehaviour.Requests.itemUnTry, item.id);
		if (botPreview != null)
		{
			botPreview.OnItemUnTry();
		}
		OnModelChanged(true);
	}

	/// <summary>
	/// A locked item is offered in the unlock window, cloth of a closed shop through the shop's
	/// unlock window; otherwise it is bought.
	/// </summary>
	protected void TryToBuy(Item item)
	{
		if (!item.isUnlocked)
		{
			winSystem.WinHelper.ShowUnlockWindow(item);
			return;
		}
		if (item.isCloth() && !item.isUnlockedInShop)
		{
			winSystem.WinHelper.OpenUnlockShopWindow(item.GetShopId());
			return;
		}
		BuyItem(item);
	}

	/// <summary>
	/// Without enough money the user's check offers the bank, and nothing is bought.
	/// </summary>
	protected bool BuyItem(Item item)
	{
		RequestFormat request = new RequestFormat(RequestBehaviour.Requests.itemBuy, new object[] { item.id });
		if (!Singleton<User>.instance.IsCanBuy(item, request))
		{
			return false;
		}
		mModel.BuyItem(item);
		mRequests.Send(RequestBehaviour.Requests.itemBuy, item.id);
		OnModelChanged(false);
		return true;
	}

	/// <summary>
	/// Buys every tried item the player does not own in one request. False when the money is
	/// short (the user's check then offers the bank).
	/// </summary>
	public bool BuyAllTriedItems()
	{
		List<Item> items = mModel.GetAllItemsToBuy(true);
		if (items.Count == 0)
		{
			return true;
		}
		TryedItems tried = Singleton<User>.instance.tryedItems;
		RequestFormat request = new RequestFormat(RequestBehaviour.Requests.itemsBuy);
		if (!Singleton<User>.instance.CheckMoney(tried.tryedCostGold, tried.tryedCostSilver, request))
		{
			return false;
		}
		foreach (Item item in items)
		{
			mModel.BuyItem(item);
		}
		mRequests.Send(RequestBehaviour.Requests.itemsBuy);
		OnModelChanged(false);
		return true;
	}

	public List<Item> GetItemsToBuy(bool addFreeItems)
	{
		return mModel.GetAllItemsToBuy(addFreeItems);
	}

	/// <summary>
	/// Takes off every tried item, here and on the server.
	/// </summary>
	public void ClearTriedItems()
	{
		mModel.ClearTriedItems();
		Singleton<User>.instance.ClearTriedItems();
		mRequests.Send(RequestBehaviour.Requests.clearTriedItems);
		OnModelChanged(false);
	}

	public void RemoveTriedItem(Item item)
	{
		if (mModel.IsDisplayed(item) && !mModel.IsEquiped(item))
		{
			UntryItem(item);
		}
	}

	/// <summary>
	/// In character creation the look stays local: the chosen appearance is sent once at the end.
	/// </summary>
	protected void Send(RequestBehaviour.Requests request, int itemId)
	{
		if (characterCreationMode)
		{
			return;
		}
		mRequests.Send(request, itemId);
	}

	#endregion

	/// <summary>
	/// Tried items by when they were tried; items never tried come after them.
	/// </summary>
	private static int CompareTryOrder(Item a, Item b)
	{
		TryedItems tried = Singleton<User>.instance.tryedItems;
		int ha = tried.GetHistoryForItem(a.id);
		int hb = tried.GetHistoryForItem(b.id);
		if (ha == hb)
		{
			return 0;
		}
		if (ha == 0 || hb == 0)
		{
			return ha == 0 ? 1 : -1;
		}
		return ha.CompareTo(hb);
	}

	#region leaving

	/// <summary>
	/// Back press: with tried items to pay for, the basket window opens and the scene stays.
	/// </summary>
	protected virtual bool TryCloseShop()
	{
		if (GetItemsToBuy(false).Count == 0)
		{
			// Free tried items cost nothing, so they are kept without asking.
			if (GetItemsToBuy(true).Count > 0)
			{
				BuyAllTriedItems();
			}
			return false;
		}
		if (closeWindow == null)
		{
			return false;
		}
		winSystem.WinHelper.ShowShopCloseWindow();
		return true;
	}

	/// <summary>
	/// Continue button of the tutorial: the tried look becomes the player's and the scene closes.
	/// </summary>
	public virtual void ContinueButtonPress()
	{
		List<int> ids = new List<int>();
		foreach (Item item in GetDisplayedItems())
		{
			ids.Add(item.id);
		}
		player.SetEquipedItems(ids.ToArray());
		Singleton<User>.instance.ClearTriedItems();
		Singleton<SceneTeleporter>.instance.TryDismissActiveScene();
	}

	private void OnBucketClick()
	{
		if (!TryCloseShop())
		{
			tabsLogic.ToTriedItems();
		}
	}

	private void ExitShop()
	{
		Singleton<SceneTeleporter>.instance.TryDismissActiveScene();
	}

	/// <summary>
	/// The basket window's way back to the tried items tab.
	/// </summary>
	public void ToTriedItems()
	{
		tabsLogic.ToTriedItems();
	}

	#endregion
}
