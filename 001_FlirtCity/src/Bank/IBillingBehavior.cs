/*
 * Contract for a platform billing backend. Callers start it with Init, then call QueryInventory,
 * BuyItem and Consume, and learn each outcome from the matching success or failure event rather
 * than from a return value.
 */
using System;

using Prime31;

namespace Bank
{
	public interface IBillingBehavior
	{
		event Action OnInit;
		event Action OnInitFailed;
		event Action OnReset;
		event Action<SStoreInfo[]> OnQueryInventorySucceeded;
		event Action OnQueryInventoryFailed;
		event Action<string> OnPurchaseCompleteSucceeded;
		event Action<bool> OnPurchaseCompleteFailed;
		event Action OnConsumePurchaseSucceeded;
		event Action OnConsumePurchaseFailed;
		event Action<string, string> OnNotFinishedTransaction;
		
		void Init();
		void StopBilling();
		void BuyItem(string id, string userId);
		void QueryInventory(string[] skus);
		void Consume(string id, bool success);
		void OnAppRestoredAfterPause(bool purchasing);
		
		string GetPaymentType();
	}
}
