/*
 * Shows the level, price and name strings that the caller formatted into the info. A buy closes
 * the window first, then runs the info's buy callback, if any, with the buy button's transform.
 */
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// Offers a furniture item above the user's level for gold; confirming buys it.
	/// </summary>
	public class UnlockHouseItemWindow : BaseWindow
	{
		public UILabel levelLabel;
		public UILabel priceLabel;
		public UILabel nameLabel;
		public Transform buyButton;

		private UnlockHouseItemWindowInfo mInfo;

		public override EType windowType
		{
			get { return EType.UnlockHouseItemWindow; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = info as UnlockHouseItemWindowInfo;
			if (levelLabel != null)
			{
				levelLabel.text = mInfo.level;
			}
			if (priceLabel != null)
			{
				priceLabel.text = mInfo.price;
			}
			if (nameLabel != null)
			{
				nameLabel.text = mInfo.itemLabel;
			}
		}

		public void OnBuyClick()
		{
			// Kept in a local so the callback still gets this info after Close has run.
			UnlockHouseItemWindowInfo info = mInfo;
			Close();
			if (info.buyFunc != null)
			{
				info.buyFunc(buyButton);
			}
		}
	}
}
