/*
 * Forwards each of the Google billing plug-in's eight events to inAppEventHandler, one method per
 * event, with the same arguments. Subscribing in OnEnable and unsubscribing in OnDisable means
 * only an enabled listener forwards, and the plug-in's static events drop their references to it
 * while it is disabled. Each forwarder checks the handler for null, so events that arrive before
 * it is set are lost.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

namespace Bank
{
	/// <summary>
	/// Passes the billing plug-in's events on to the handler while enabled.
	/// </summary>
	public class BankGoogleIABEventListener : MonoBehaviour
	{
		/// <summary>
		/// Read at each call, so it can be set or swapped while the component is enabled.
		/// </summary>
		public IGoogleInAppEventHandler inAppEventHandler;

		void OnEnable()
		{
			GoogleIABManager.billingSupportedEvent += BillingSupported;
			GoogleIABManager.billingNotSupportedEvent += BillingNotSupported;
			GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailed;
			GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailed;
		}

		/// <summary>
		/// Must remove exactly the handlers OnEnable added; otherwise each disable and enable cycle
		/// would forward every event one extra time.
		/// </summary>
		void OnDisable()
		{
			GoogleIABManager.billingSupportedEvent -= BillingSupported;
			GoogleIABManager.billingNotSupportedEvent -= BillingNotSupported;
			GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailed;
			GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceeded;
			GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailed;
		}

		void BillingSupported()
		{
			if (inAppEventHandler != null) inAppEventHandler.BillingSupportedEvent();
		}

		void BillingNotSupported(string error)
		{
			if (inAppEventHandler != null) inAppEventHandler.BillingNotSupportedEvent(error);
		}

		/// <summary>
		/// Both lists are passed on untouched; the handler gets the plug-in's own instances.
		/// </summary>
		void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (inAppEventHandler != null) inAppEventHandler.QueryInventorySucceededEvent(purchases, skus);
		}

		void QueryInventoryFailed(string error)
		{
			if (inAppEventHandler != null) inAppEventHandler.QueryInventoryFailedEvent(error);
		}

		void PurchaseSucceeded(GooglePurchase purchase)
		{
			if (inAppEventHandler != null) inAppEventHandler.PurchaseSucceededEvent(purchase);
		}

		void PurchaseFailed(string error)
		{
			if (inAppEventHandler != null) inAppEventHandler.PurchaseFailedEvent(error);
		}

		void ConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			if (inAppEventHandler != null) inAppEventHandler.ConsumePurchaseSucceededEvent(purchase);
		}

		void ConsumePurchaseFailed(string error)
		{
			if (inAppEventHandler != null) inAppEventHandler.ConsumePurchaseFailedEvent(error);
		}
	}
}
