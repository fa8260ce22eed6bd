/*
 * Fills the room offer from its window info, setting only the labels and icon that are assigned. A
 * buy closes the window, then asks the player's house to buy the room of the info's type.
 */
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// Offers a closed room: the level it opens at and its price; buying opens it.
	/// </summary>
	public class RoomUnlockWindow : BaseWindow
	{
		public UILabel levelLabel;
		public UILabel priceLabel;
		public UISprite priceIcon;

		private RoomUnlockWindowInfo mInfo;

		public override EType windowType
		{
			get { return EType.RoomUnlockWindow; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = info as RoomUnlockWindowInfo;
			if (levelLabel != null)
			{
				levelLabel.text = mInfo.roomInfo.unlockLevel.ToString();
			}
			if (priceLabel != null)
			{
				priceLabel.text = mInfo.roomInfo.price.delta.ToString();
			}
			if (priceIcon != null)
			{
				priceIcon.spriteName = mInfo.roomInfo.price.iconName;
			}
		}

		public void OnBuyClick()
		{
			// The info is read into a local before Close, so the buy does not depend on window
			// state after closing.
			RoomUnlockWindowInfo info = mInfo;
			Close();
			Singleton<User>.instance.playerData.playerHouse.BuyRoom(info.type);
		}
	}
}
