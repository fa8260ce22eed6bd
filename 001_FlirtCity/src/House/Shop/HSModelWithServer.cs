/*
 * Extends the shop model so that each buy, use, drop and sell is also sent as a server request
 * through one RequestCounter, while the base class updates the local item store first. When the
 * counter reports that its requests are completed, the local store is compared with the user's
 * player data; on a mismatch the difference is logged and the store is rebuilt from that data,
 * which raises the change event. Purchase permission and the gender filter also come from the user
 * singleton.
 */
namespace House.Shop
{
	public class HSModelWithServer:HSModelShopReal
	{
		//-----------------------------------------------------------
		// Constructor - Destructor
		//-----------------------------------------------------------
		public HSModelWithServer()
		{
			mReqCounter = new RequestCounter(true);
			mReqCounter.OnRequestsCompleted += OnReqComplete;
		}

		//-----------------------------------------------------------
		// Methods
		//-----------------------------------------------------------
		public override void ClearTriedItems()
		{
			// The user's tried items are cleared before the base clears the local store and raises
			// the event.
			Singleton<User>.instance.ClearTriedItems();
			base.ClearTriedItems();
		}

		//-----------------------------------------------------------
		// Protected methods
		//-----------------------------------------------------------
		protected override bool	CanBuy(Furniture item)
		{
			// The user object decides from the item and an itemBuy request that carries the item
			// id.
			RequestFormat	request = new RequestFormat(RequestBehaviour.Requests.itemBuy, new object[] { item.id }, false);
			return Singleton<User>.instance.IsCanBuy(item, request);
		}

		protected override void OnBuy(Furniture item)
		{
			mReqCounter.Send(RequestBehaviour.Requests.itemBuy, item.id);
		}

		protected override void OnUse(Furniture item)
		{
			mReqCounter.Send(RequestBehaviour.Requests.itemUse, item.id);
		}

		protected override void OnDrop(Furniture item)
		{
			mReqCounter.Send(RequestBehaviour.Requests.itemDrop, item.id);
		}

		protected override void OnSell(Furniture item)
		{
			mReqCounter.Send(RequestBehaviour.Requests.itemSell, item.id);
		}

		protected override bool	isMale
		{
			get	{ return Singleton<User>.instance.playerData.sex; }
		}

		//-----------------------------------------------------------
		// Private methods
		//-----------------------------------------------------------
		private void OnReqComplete()
		{
			if (!mItems.IsMatch(Singleton<User>.instance.playerData))
			{
				DebugUtils.LogException("[HSModelWithServer] server data mistmatching! " + mItems.ToString());

				Player player = Singleton<User>.instance.playerData;
				ResetAllItems(player.GetAllEquiped(), player.GetAllInventory(), true);
			}
		}

		//-----------------------------------------------------------
		// Private variables
		//-----------------------------------------------------------
		private RequestCounter	mReqCounter;
	}
}
