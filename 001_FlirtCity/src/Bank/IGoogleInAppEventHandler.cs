using System.Collections.Generic;

using Prime31;

namespace Bank
{
	/// <summary>
	/// One method per Prime31 Google billing event, so an implementer can hook each one to its
	/// event. Query, purchase and consume each have a success callback and a failure callback. The
	/// failure callbacks carry only an error string, never the purchase or the SKU, so any context
	/// they need must already be held by the implementer.
	/// </summary>
	public interface IGoogleInAppEventHandler
	{
		/// <summary>
		/// This event is fired when the GoogleInAppPurchaseManager on the Android device determines that
		/// billing is supported. You will not be able to make any purchases of any kind until this event is fired.
		/// </summary>
		void BillingSupportedEvent();
		/// <summary>
		/// This event is fired when the GoogleInAppPurchaseManager on the Android device determines that
		/// billing is not supported.
		/// </summary>
		/// <param name='error'>Error.</param>
		void BillingNotSupportedEvent( string error );
		/// <summary>
		/// This event is fired when the GoogleInAppPurchaseManager.queryInventory() call succeeds. It contains a List<GooglePurchase>
		/// that contains information about all of the purchased items and a list of SKUs with their description and price information if
		/// any were passed into the queryInventory method call.
		/// </summary>
		/// <param name='purchases'>Purchases.</param>
		/// <param name='skus'>Skus.</param>
		void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus);
		/// <summary>
		/// This event is fired when the GoogleInAppPurchaseManager.queryInventory() call fails.
		/// </summary>
		/// <param name='error'>Error.</param>
		void QueryInventoryFailedEvent( string error );
		/// <summary>
		/// Optional event that is fired when a purchase is completed, but must be withheld from the user until some
		/// verification is completed. This event is only used when the purchase call is given a GooglePurchaseParams
		/// object with the shouldWithholdItem flag set to true.
		/// </summary>
		/// <param name='data'>Data.</param>
		void PurchaseCompleteAwaitingVerificationEvent(string[] data);
		/// <summary>
		/// This event is fired when the GoogleInAppPurchaseManager.purchase() call succeeds.
		/// </summary>
		/// <param name='purchase'>Purchase.</param>
		void PurchaseSucceededEvent(GooglePurchase purchase);
		/// <summary>
		/// This event is fired when the GoogleInAppPurchaseManager.purchase() call fails.
		/// </summary>
		/// <param name='error'>Error.</param>
		void PurchaseFailedEvent(string error);
		/// <summary>
		/// This event is fired when the GoogleInAppPurchaseManager.consumeProduct() call succeeds.
		/// </summary>
		/// <param name='purchase'>Purchase.</param>
		void ConsumePurchaseSucceededEvent(GooglePurchase purchase);
		/// <summary>
		/// This event is fired when the GoogleInAppPurchaseManager.consumeProduct() call fails.
		/// </summary>
		/// <param name='error'>Error.</param>
		void ConsumePurchaseFailedEvent( string error );
	}
	
}
