/*
 * Sends the product id, the store's purchase JSON, the payment type, the source and any extra
 * pairs to the server. The server's answer decides the rest. On success the purchase is consumed
 * in the store, and either consume event finishes the command as a successful purchase. On a
 * server error it finishes at once as a failed one.
 */
using SimpleJSON;

namespace Bank.Commands
{
	/// <summary>
	/// Hands a paid store purchase to the server, which checks and credits it; the purchase is
	/// consumed in the store only after the server took it.
	/// </summary>
	public class SendToServerCommand : BaseBankCommand, IGetRequestAnswer
	{
		readonly PurchaseData mPurchaseData;
		readonly string mPurchaseJson;

		public SendToServerCommand(PurchaseData purchaseData, string purchaseJson)
		{
			mPurchaseData = purchaseData;
			mPurchaseJson = purchaseJson;
		}

		/// <summary>
		/// Two sends are the same when they carry the same purchase JSON, whatever their cards.
		/// </summary>
		public override bool EqualWith(BaseBankCommand other)
		{
			SendToServerCommand send = other as SendToServerCommand;
			return send != null && send.mPurchaseJson == mPurchaseJson;
		}

		protected override void OnRun()
		{
			JSONClass data = new JSONClass();
			data["productId"] = mPurchaseData.card == null ? string.Empty : mPurchaseData.card.id;
			data["purchase"] = mPurchaseJson;
			data["paymentType"] = sBilling.GetPaymentType();
			data["source"] = mPurchaseData.sourceName.ToString();
			for (int i = 0; i < mPurchaseData.extraData.Length; i++)
			{
				// Extra pairs are written last, so a key such as "source" replaces the field set
				// above.
				data[mPurchaseData.extraData[i].Key] = mPurchaseData.extraData[i].Value;
			}

			// Pack purchases credit items, the others money.
			RequestBehaviour.Requests request = mPurchaseData.sourceName == PurchaseData.ESourceName.pack
				? RequestBehaviour.Requests.itemBuyInApp
				: RequestBehaviour.Requests.buyCoins;
			SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(request, data.ToString(), this);
		}

		/// <summary>
		/// A failed consume also ends in OnConsumed, because the server has credited the purchase
		/// by then.
		/// </summary>
		protected override void Subscribe()
		{
			sBilling.OnConsumePurchaseSucceeded += OnConsumed;
			sBilling.OnConsumePurchaseFailed += OnConsumed;
		}

		protected override void Unsubscribe()
		{
			sBilling.OnConsumePurchaseSucceeded -= OnConsumed;
			sBilling.OnConsumePurchaseFailed -= OnConsumed;
		}

		void OnConsumed()
		{
			// Kept in a local before Finish runs the finish callback; the result is reported after
			// the clicks are unlocked.
			IBankState bankState = sBankState;
			Finish();
			ResourceSingletonBehaviour<winSystem.PermanentWindows>.instance.UnlockClicks();
			if (bankState != null)
				bankState.OnPurchaseResult(true, mPurchaseData);
		}

		bool IGetRequestAnswer.isDestroyable
		{
			get { return false; }
		}

		/// <summary>
		/// Refused by the server: the purchase stays unconsumed and nothing is credited.
		/// </summary>
		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			// After ClearStaticParams nothing happens: the command neither consumes nor finishes.
			if (sBilling == null)
				return;

			// Error code 0 means the server took it; the command keeps running until a consume
			// event arrives.
			if (errorCode == 0)
			{
				string productId = mPurchaseData.card == null ? string.Empty : mPurchaseData.card.id;
				sBilling.Consume(productId, true);
				return;
			}

			IBankState bankState = sBankState;
			Finish();
			ResourceSingletonBehaviour<winSystem.PermanentWindows>.instance.UnlockClicks();
			if (bankState != null)
				bankState.OnPurchaseResult(false, mPurchaseData);
		}
	}
}
