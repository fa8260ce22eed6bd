/*
 * Window shown on closing the shop, listing the items the player tried on along with buy-all
 * prices. SetPresenter must run before the window is shown, since onShow and every button use the
 * presenter. While the window is shown, the presenter's OnUpdate drives RefreshSlots. When no
 * items remain, or after a successful buy-all, DontBuy detaches from the presenter, clears the
 * items, closes and raises OnExit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace winSystem
{
	public class ShopCloseWindow : BaseWindow
	{
        public event Action OnExit;
        public ShopCloseSlotContainer slotsController;
        public UIScrollBar scrollBar;
        public UITable buyAllTable;
        public GameObject buyAllSilverSection;
        public GameObject buyAllGoldSection;
        public UILabel buyAllSilverLabel;
        public UILabel buyAllGoldLabel;
		public ShopTabsLogic shopTabsLogic;
		public GameObject bucketButton;
		public UITable bottomButtonsTable;

		public Slots.SlotsContainer slotsContainer;
		private CloseShopPresenter mPresenter;

		public override EType windowType
		{
			get
			{
				return EType.ClothShopCloseWindow;
			}
		}

		protected override void init()
		{
		}

		public void SetPresenter(CloseShopPresenter presenter)
		{
			mPresenter = presenter;
			// The presenter receives the slots container before the slot controller is initialised
			// with the presenter.
			mPresenter.SetSlotsContainer(slotsContainer);
			slotsController.Init(mPresenter);
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mPresenter.OnUpdate += this.RefreshSlots;
			bucketButton.SetActive(mPresenter.showBucketButton);
			bottomButtonsTable.Reposition();

			RefreshSlots();
		}

		protected override void onClearState()
		{
			mPresenter.OnUpdate -= this.RefreshSlots;
		}

        void updateAllLabels()
        {
            updateBuyAllButton();
        }

        /// <summary>
        /// Reads the tried-item totals from the user. With both at zero or less the table is
        /// hidden; otherwise each currency section shows only when its price is positive, e.g.
        /// silver 150 and gold 0 shows just "150".
        /// </summary>
        private void updateBuyAllButton()
        {
            int silverPrice = Singleton<User>.instance.tryedItems.tryedCostSilver;
            int goldPrice = Singleton<User>.instance.tryedItems.tryedCostGold;
            if (silverPrice <= 0 && goldPrice <= 0)
            {
                buyAllTable.gameObject.SetActive(false);
            }
            else
            {
                buyAllTable.gameObject.SetActive(true);

                if (silverPrice > 0)
                {
                    buyAllSilverSection.SetActive(true);
                    buyAllSilverLabel.text = "" + silverPrice;
                }
                else
                {
                    buyAllSilverSection.SetActive(false);
                }

                if (goldPrice > 0)
                {
                    buyAllGoldSection.SetActive(true);
                    buyAllGoldLabel.text = "" + goldPrice;
                }
                else
                {
                    buyAllGoldSection.SetActive(false);
                }

                buyAllTable.Reposition();
            }
        }

        public void BuyAll()
        {
			// Only a successful purchase clears and closes the window; a failed one leaves it
			// open.
			bool ret = mPresenter.BuyAllItems();
			if (ret)
			{
				DontBuy();
			}
        }

        public void DontBuy()
        {
            // Detached before ClearItems, so RefreshSlots no longer runs for this window.
            mPresenter.OnUpdate -= this.RefreshSlots;
            mPresenter.ClearItems();
            Close();

            // OnExit is raised through SaveCalls after the window has closed.
            SaveCalls.Call(OnExit);
        }

		public void ToBucket()
		{
			mPresenter.toBucket.Invoke();
			Close();
		}

        public void RefreshSlots()
        {
            List<Item> items = mPresenter.GetItems(false);
            // An empty list closes the window through DontBuy instead of showing no slots.
            if (items.Count > 0)
            {
                slotsController.ShowItems(items);
                updateAllLabels();
            }
            else
            {
                DontBuy();
            }
        }
    }
}
