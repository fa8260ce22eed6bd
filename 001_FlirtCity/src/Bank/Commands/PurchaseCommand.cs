namespace Bank.Commands
{
	/// <summary>
	/// Buys the card in the store. A paid purchase goes on to the server; a failed or cancelled one
	/// ends here as an unsuccessful purchase, with nothing credited.
	/// </summary>
	public class PurchaseCommand : BaseBankCommand
	{
		readonly PurchaseData mPurchaseData;

		public PurchaseCommand(PurchaseData purchaseData)
		{
			mPurchaseData = purchaseData;
		}

		public override bool EqualWith(BaseBankCommand other)
		{
			PurchaseCommand purchase = other as PurchaseCommand;
			return purchase != null && purchase.mPurchaseData.card == mPurchaseData.card;
		}

		protected override void OnRun()
		{
			if (mPurchaseData.card == null)
			{
				OnFailed(false);
				return;
			}
			sBilling.BuyItem(mPurchaseData.card.id, Singleton<User>.instance.playerData.id);
		}

		protected override void Subscribe()
		{
			sBilling.OnPurchaseCompleteSucceeded += OnSucceeded;
			sBilling.OnPurchaseCompleteFailed += OnFailed;
		}

		protected override void Unsubscribe()
		{
			sBilling.OnPurchaseCompleteSucceeded -= OnSucceeded;
			sBilling.OnPurchaseCompleteFailed -= OnFailed;
		}

		void OnSucceeded(string purchaseJson)
		{
			Finish(new SendToServerCommand(mPurchaseData, purchaseJson));
		}

		/// <summary>
		/// A cancel by the user ends the same way as a store error: clicks unlocked, result false.
		/// </summary>
		void OnFailed(bool cancelledByUser)
		{
			IBankState bankState = sBankState;
			Finish();
			ResourceSingletonBehaviour<winSystem.PermanentWindows>.instance.UnlockClicks();
			if (bankState != null)
				bankState.OnPurchaseResult(false, mPurchaseData);
		}
	}
}
