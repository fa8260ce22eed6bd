/*
 * Renders one furniture entry in the house shop list and forwards the player's clicks to the
 * shared shop model. The panel calls Init once for each pooled view, then calls SetData whenever
 * the view is reused for another item. UpdateView recomputes the lock, buy, sell, check and
 * selection visuals from the model, and the panel also calls it after model changes. Buying a
 * level-locked item opens an unlock window, and selling goes through a confirmation window. As an
 * IBaseSlot the view reports its visibility and widget to the drag controller, and scrolling into
 * view clears the item's new mark.
 */
using UnityEngine;
using Slots;
using winSystem;

namespace House.Shop
{
	public class HSSlot: MonoBehaviour, IBaseSlot
	{
		/// <summary>
		/// Base icon scale; the per-slot factor from HSSlotIconScale is applied separately to
		/// iconParent.
		/// </summary>
		static readonly Vector3 ICON_SCALE = new Vector3(325, 325, 1);

		public GameObject			buyButton;
		public UISprite				buyButtonBack;
		public UISprite				buyButtonIcon;
		public UILabel				buyButtonLabel;
		public GameObject			checkIcon;
		public GameObject			designContainer;
		public UILabel				designLabel;
		public GameObject			selectView;
		public Transform			iconParent;
		public GameObject			iconPrefab;
		public GameObject			levelLockContainer;
		public UILabel				levelLabel;
		public GameObject			sellContainer;
		public GameObject			infoButton;
		public ResourceIconDrawer	productIconDrawer;
		public CraftInfoHint		craftInfo;
		public GameObject			infoButtonISprite;
		public GameObject			infoButtonArrowSprite;
		public ShopSlotNewSign		newSign;

		public UIWidget	backWidget;

		private HSModel				mModel;
		private Furniture			mItem;
		private Transform			mTransf;
		private bool				mIsVisible;

		//-----------------------------------------------------------
		// Methods
		//-----------------------------------------------------------
		public void	Init(HSModel model)
		{
			mModel = model;
			craftInfo.gameObject.SetActive(false);
		}

		public void	SetData(Furniture item)
		{
			mItem = item;
			name = item.name;

			// Old icon children are removed because views are reused for different items.
			GameObjectUtils.ClearChildren(iconParent);
			ItemView.ShowItemIcon(mItem, iconParent.gameObject, iconPrefab, ICON_SCALE);

			// The design bonus is shown with a plus sign only when it is not empty or zero.
			if (StringUtils.IsEmptyOrZero(mItem.designBonus))
				designContainer.SetActive(false);
			else
			{
				designContainer.SetActive(true);
				designLabel.text = "+" + mItem.designBonus;
			}

			iconParent.SetScaleXY(HSSlotIconScale.GetScale(mItem.slot));

			// Crafting info is filled only for items with a craft type, and the hint starts closed
			// in every case.
			if (!StringUtils.IsEmptyOrZero(mItem.craftType))
			{
				UserResource	craft = CraftingSystem.GetCraftType(mItem);
				craftInfo.SetData(craft);
				productIconDrawer.ShowData(craft, 25);
			}

			craftInfo.gameObject.SetActive(false);
			infoButtonISprite.SetActive(true);
			infoButtonArrowSprite.SetActive(false);

			UpdateView();

			// The new sign follows the user's new-items list for this furniture id.
			if(Singleton<User>.instance.newItemsInfo.IsNew(UserNewItemsInfo.E_Type.Furniture, mItem.id)) {
				newSign.Show();
			}
			else {
				newSign.Hide();
			}
		}

		public void	UpdateView()
		{
			bool	isOwned = mModel.IsOwned(mItem);
			bool	isDisplayed = mModel.IsDisplayed(mItem);

			// An owned item counts as unlocked here even when isUnlocked is false; the info button
			// appears only for items with a craft type.
			if (isOwned || mItem.isUnlocked)
			{
				levelLockContainer.SetActive(false);

				if (StringUtils.IsEmptyOrZero(mItem.craftType))
					infoButton.SetActive(false);
				else
					infoButton.SetActive(true);
			}
			else
			{
				levelLockContainer.SetActive(true);
				infoButton.SetActive(false);

				levelLabel.text		= mItem.level.ToString() + " " + Singleton<FCLocalization>.instance.GetStr("ET_LEVEL");
			}

			SetButtonSize();

			// Default items can be owned but never show the sell control.
			sellContainer.SetActive(isOwned && !Settings.defaultItems.Contains(mItem.id));
			buyButton.SetActive(!isOwned);
			// The check mark needs ownership, so an item that is only tried on shows just the
			// selection view.
			checkIcon.SetActive(isOwned && isDisplayed);
			selectView.SetActive(isDisplayed);
		}

		public	void	OnInfoClick()
		{
			if (craftInfo.gameObject.activeSelf)
			{
				craftInfo.Hide();
				infoButtonISprite.SetActive(true);
				infoButtonArrowSprite.SetActive(false);
			}
			else
			{
				craftInfo.Show();
				infoButtonISprite.SetActive(false);
				infoButtonArrowSprite.SetActive(true);
			}
		}

		public void	AutoTry()
		{
			mModel.ChangeItemDisplaying(mItem);
		}

		public void	OnClick()
		{
			if(newSign.IsActive()) {
				Singleton<User>.instance.newItemsInfo.RemoveItem(UserNewItemsInfo.E_Type.Furniture, mItem.id);
				newSign.Hide();
			}

			mModel.ChangeItemDisplaying(mItem);
		}

		public void	OnBuyButtonClick()
		{
			// A visible level lock means the item is neither owned nor unlocked; the unlock window
			// is given BuyItem as its callback.
			if (levelLockContainer.activeSelf)
			{
				UnlockHouseItemWindowInfo	unlockWinInfo = new UnlockHouseItemWindowInfo(mItem.level.ToString()
																						, mItem.GetUnlockPrice().ToString()
																						, mItem.label
																						, BuyItem);
				Singleton<WinManager>.instance.ShowWindow(unlockWinInfo);
			}
			else
				BuyItem();
		}

		public	void	OnSellButtonClick()
		{
			WinHelper.ShowHSSellWindow(mItem.GetSellPrice(), ComposeSellMessage(), SellItem);
		}

		private void BuyItem(Transform buttonTransform = null)
		{
			if (mModel.TryToBuy(mItem))
			{
				// The level is read after the purchase. If it is below the item's level, the
				// unlock price is animated in the position used for the gold price; otherwise the
				// silver and gold prices are animated. The animation starts from the buy button
				// when no transform is passed.
				if (Singleton<User>.instance.playerData.level < mItem.level)
					TopPanelChangeAnimHelper.AnimMoney(buttonTransform ?? buyButton.transform, 0, -mItem.GetUnlockPrice());
				else
					TopPanelChangeAnimHelper.AnimMoney(buttonTransform ?? buyButton.transform, -mItem.silverPrice, -mItem.goldPrice);
			}
		}

		private void	SellItem()
		{
			mModel.Sell(mItem);
			TopPanelChangeAnimHelper.AnimMoney(sellContainer.transform, mItem.GetSellPrice(), 0);
		}

		string ComposeSellMessage()
		{
			return LocalizeString("ET_CONFIRM_SELL_FURNITURE")
				.Replace("%price%", mItem.GetSellPrice().ToString())
				.Replace("%name%", mItem.label);
		}

		void	CloseModalWindow()
		{
			Singleton<WinManager>.instance.CloseActiveWindow();
		}

		string	LocalizeString(string key)
		{
			return Singleton<FCLocalization>.instance.GetStr(key);
		}

		public bool	isEnabled
		{
			get	{ return mIsVisible; }
		}

		public bool isShouldBeEnabled
		{
			get { return false; }
		}

		public bool	IsDraggedNow(Transform dragObject)
		{
			if (mTransf == null)
				mTransf = transform;
		
			return dragObject.IsChildOf(mTransf);
		}

		public void	Show()
		{
			// Scrolling into view removes the item from the new list by its converted item type,
			// while OnClick uses the furniture type.
			Singleton<User>.instance.newItemsInfo.RemoveItem(Singleton<User>.instance.newItemsInfo.ItemTypeToNewItemType(mItem.type), mItem.id);
			mIsVisible = true;
		}

		public void	Hide()
		{
			mIsVisible = false;
		}

		public UIWidget	GetWidget()
		{
			return backWidget;
		}

		void	SetButtonSize()
		{
			// The anchor is cleared first so the fixed sizes below take effect; only the locked
			// case anchors the background to the label again.
			buyButtonBack.SetAnchor((Transform)null);
			buyButtonBack.ResetAndUpdateAnchors();

			// Golden items show the gold price, unlocked items the silver price, and others an
			// unlock caption with no coin icon.
			if (mItem.isGolden())
			{
				buyButtonIcon.spriteName	= "coin_gold_phone";
				buyButtonIcon.gameObject.SetActive(true);
				buyButtonBack.SetDimensions(250, 80);
				buyButtonBack.transform.SetPos2D(0, 4);
				buyButtonLabel.text			= mItem.goldPrice.ToString();
			}
			else if (mItem.isUnlocked)
			{
				buyButtonIcon.spriteName	= "coin_silver_phone";
				buyButtonIcon.gameObject.SetActive(true);
				buyButton.transform.SetPosX(0);
				buyButtonBack.SetDimensions(250, 80);
				buyButtonBack.transform.SetPos2D(0, 4);
				buyButtonLabel.text			= mItem.silverPrice.ToString();
			}
			else
			{
				buyButtonIcon.gameObject.SetActive(false);
				buyButton.transform.SetPosX(0);
				buyButtonBack.SetAnchor(buyButtonLabel.gameObject, -50, -21, 50, 18);
				buyButtonLabel.text			= Singleton<FCLocalization>.instance.GetStr("ET_UNLOCK");
			}
		}
	}
}
