/*
 * Receives billing state updates: purchase availability, store inventory and purchase results.
 */
namespace Bank
{
	public interface IBankState
	{
		void SetPurchaseAvailable(bool value);
		void UpdateInventory(SStoreInfo[] infos);
		void OnPurchaseResult(bool success, PurchaseData purchaseData);
	}
}
