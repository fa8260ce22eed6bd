/*
 * Window for unlocking an item. Init must run first with the shop presenter, which supplies the
 * icon prefab and later performs the unlock. On show, the window fills the price, level and icon
 * from the UnlockWindowInfo, which is marked single and urgent.
 */
using UnityEngine;
using winSystem;

namespace winSystem
{
	public class UnlockWindow : BaseWindow
	{
		public GameObject iconHolder;
		public UIWidget iconBack;
		public UILabel unlockPriceLabel;
		public UILabel levelLabel;
		public Transform unlockButton;

		private Item mItem;
		private ItemIcon mIcon;
		private IShopPresenter mPresenter;

		public override EType windowType
		{
			get
			{
				return EType.UnlockWindow;
			}
		}
		
		protected override void onShow(BaseWindowInfo info)
		{
			UnlockWindowInfo unlockWindowInfo = info as UnlockWindowInfo;
			mItem = unlockWindowInfo.item;

			unlockPriceLabel.text = "" + mItem.GetUnlockPrice();
			// The level text is the item level followed by the localized ET_LEVEL string.
			levelLabel.text = mItem.level + " " + Singleton<FCLocalization>.instance.GetStr("ET_LEVEL");
			mIcon.SetData(mItem);
			NormalizeIconsDepth();
		}

		protected override void onClearState()
		{
			mItem = null;
		}

		public void Init(IShopPresenter presenter)
		{
			mPresenter = presenter;
			mIcon =  GameObjectUtils.AddChild<ItemIcon>(iconHolder, mPresenter.GetIconPrefab());
		}

		public void BuyItem()
		{
			mPresenter.UnlockItem(unlockButton, mItem);
			Close();
		}

		/// <summary>
		/// If any icon widget sits below iconBack depth + 1, every icon widget is raised by that
		/// amount. For example, back depth 5 gives 6, turning depths 0 and 2 into 6 and 8. Icons
		/// already at or above that depth are left alone.
		/// </summary>
		private void NormalizeIconsDepth()
		{
			int iconBackDepth = iconBack.depth + 1;
			UIWidget[] widghets = mIcon.GetComponentsInChildren<UIWidget>(true);
			bool isNormalized = true;
			foreach (UIWidget widget in widghets)
			{
				if (widget.depth < iconBackDepth)
				{
					isNormalized = false;
					break;
				}
			}
			if (isNormalized)
			{
				return;
			}
			foreach (UIWidget widget in widghets)
			{
				widget.depth += iconBackDepth;
			}
		}
	}

	public class UnlockWindowInfo : BaseWindowInfo
	{
		public Item item;

		public UnlockWindowInfo(Item item)
		{
			this.item = item;
		}

		public override BaseWindow.EType windowType
		{
			get
			{
				return BaseWindow.EType.UnlockWindow;
			}
		}

		protected override bool isSingle
		{
			get
			{
				return true;
			}
		}

		public override bool isUrgent
		{
			get
			{
				return true;
			}
		}
	}
}
