namespace Bank.Commands
{
	/// <summary>
	/// Asks the store for the prices of the real-money cards and lays them over the cards.
	/// </summary>
	public class QueryInventoryCommand : BaseBankCommand
	{
		protected override void OnRun()
		{
			sBilling.QueryInventory(BankCards.GetStoreIds());
		}

		protected override void Subscribe()
		{
			sBilling.OnQueryInventorySucceeded += OnSucceeded;
			sBilling.OnQueryInventoryFailed += OnFailed;
		}

		protected override void Unsubscribe()
		{
			sBilling.OnQueryInventorySucceeded -= OnSucceeded;
			sBilling.OnQueryInventoryFailed -= OnFailed;
		}

		void OnSucceeded(SStoreInfo[] infos)
		{
			sBankState.UpdateInventory(infos);
			Finish();
		}

		void OnFailed()
		{
			Finish();
		}
	}
}
