/*
 * Window request data for BuyClosedShopWindow, carrying the shop image URL, price and shop number.
 * It is not single, but two requests with the same shopId compare equal.
 */
using UnityEngine;
using winSystem;

namespace winSystem
{
	public class BuyClosedShopWindowInfo: BaseWindowInfo
	{
		public BuyClosedShopWindowInfo(string imgUrl, int price, int id)
		{
			this.price = price;
			this.imgUrl = imgUrl;
			// The stored shopId is one above the given id, e.g. id 0 becomes shopId 1.
			shopId = id + 1;
		}

		public string imgUrl {
			get;
			private set;
		}

		public int shopId {
			get;
			private set;
		}

		public int price {
			get;
			private set;
		}

		public override BaseWindow.EType windowType {
			get {
				return BaseWindow.EType.BuyClosedShopWindow;
			}
		}

		protected override bool isSingle {
			get {
				return false;
			}
		}

		public override bool isUrgent {
			get {
				return false;
			}
		}

		protected override bool isEqual(BaseWindowInfo info) {
			BuyClosedShopWindowInfo win = info as BuyClosedShopWindowInfo;
			if (win == null) {
				return false;
			}
			return shopId == win.shopId;
		}
	}
}
