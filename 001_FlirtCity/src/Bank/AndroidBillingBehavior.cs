/*
 * Wraps the Prime31 Google in-app billing plugin behind IBillingBehavior. Public methods forward
 * requests to GoogleIAB, and the plugin's callbacks (the IGoogleInAppEventHandler methods)
 * re-raise each result as an event through SaveCalls.Call. The _init flag is set by the billing
 * supported or not supported callbacks and cleared by StopBilling. While it is unset, query, buy
 * and consume report failure through the same handlers the plugin would call. If the app resumes
 * during a purchase, a delayed Reset unbinds the service and raises OnReset, unless a purchase
 * callback cancels that timer first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Core;
using UnityEngine;
using Prime31;

namespace Bank
{
	public class AndroidBillingBehavior : IBillingBehavior, IGoogleInAppEventHandler
	{
		/// <summary>
		/// Set by BillingSupportedEvent and BillingNotSupportedEvent, cleared by StopBilling; gates
		/// QueryInventory, BuyItem and Consume.
		/// </summary>
		private bool _init;

		#region IBillingBehavior implementation
		public event Action OnInit;
		public event Action OnInitFailed;
		public event Action OnReset;
		public event Action<SStoreInfo[]> OnQueryInventorySucceeded;
		public event Action OnQueryInventoryFailed;
		public event Action<string> OnPurchaseCompleteSucceeded;
		public event Action<bool> OnPurchaseCompleteFailed;
		public event Action OnConsumePurchaseSucceeded;
		public event Action OnConsumePurchaseFailed;
		public event Action<string, string> OnNotFinishedTransaction;

		public void Init()
		{
			// Raises no events itself; the outcome arrives later through BillingSupportedEvent or
			// BillingNotSupportedEvent.
			GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
			GoogleIAB.enableLogging( true );
		}

		public void StopBilling()
		{
			// The flag is cleared before unbinding, so any request made afterwards reports "plugin
			// is not inited" instead of reaching an unbound service.
			_init = false;
			GoogleIAB.unbindService();
		}

		public void QueryInventory(string[] a_skus)
		{
			if(!_init)
			{
				// Reuses the plugin's failure callback, so callers get OnQueryInventoryFailed at
				// once, the same event a real plugin failure would raise.
				QueryInventoryFailedEvent("plugin is not inited");
			}
			else
			{
				GoogleIAB.queryInventory (a_skus);
			}
		}

		public void BuyItem(string a_id, string a_userId)
		{
			if(!_init)
			{
				PurchaseFailedEvent("plugin is not inited");
			}
			else
			{
				GoogleIAB.purchaseProduct(a_id, a_userId);
			}
		}

		public void Consume(string a_id, bool success)
		{
			if(!_init)
			{
				ConsumePurchaseFailedEvent("plugin is not inited");
			}
			else
			{
				GoogleIAB.consumeProduct(a_id);
			}
		}

        public void OnAppRestoredAfterPause(bool purchasing)
        {
            // Only a purchase in progress triggers this. Reset runs 0.25 s later unless
            // PurchaseSucceededEvent, PurchaseFailedEvent or
            // PurchaseCompleteAwaitingVerificationEvent first removes it through StopTimer.
            if(_init && purchasing)
            {
                Singleton<Timer>.instance.AddDelayCall(Reset, 0.25f);
            }
        }
		#endregion

		// "amazon", "google", "ios", or "unknown"
		public string GetPaymentType()
		{
			return "google";
		}

		/// <summary>
		/// BankBehavior answers OnReset by terminating its commands and queuing a fresh init
		/// command.
		/// </summary>
		private void Reset()
		{
			StopBilling();

			SaveCalls.Call(OnReset);
		}

		private void StopTimer()
		{
			Singleton<Timer>.instance.Remove(Reset);
		}

		#region IGoogleInAppEventHandler
		public void BillingSupportedEvent()
		{
			_init = true;
			SaveCalls.Call(OnInit);
		}

		public void BillingNotSupportedEvent( string error )
		{
			_init = true;
			Debug.LogException(new Exception(error));

			SaveCalls.Call(OnInitFailed);
		}

		public void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
		{
			// Unfinished purchases are reported first, each as its own OnNotFinishedTransaction,
			// before the SKU list is delivered.
			QueryInventorySucceededEventPurchases(purchases);
			SaveCalls.Call(OnQueryInventorySucceeded, QueryInventorySucceededEventSkus(skus));
		}

		private void QueryInventorySucceededEventPurchases(List<GooglePurchase> purchases)
		{
			if(purchases.Count > 0)
			{
				for(int i = 0; i < purchases.Count; i ++)
				{
					string json = GetPurchaseJsonForServer(purchases[i]);

					SaveCalls.Call(OnNotFinishedTransaction, purchases[i].productId, json);
				}
			}
		}

		private SStoreInfo[] QueryInventorySucceededEventSkus(List<GoogleSkuInfo> skus)
		{
			SStoreInfo[] items = new SStoreInfo[skus.Count];
			for(int i = 0; i < skus.Count; ++i)
			{
				items[i].id = skus[i].productId;
				// Only the number characters of the store's formatted price are kept here;
				// microPrice keeps the exact amount in millionths for later conversion.
				items[i].price = StringUtils.ExtractNumbersChars(skus[i].price);
				items[i].currencyCode = skus[i].currencyCode;
				items[i].microPrice = skus[i].priceAmountMicros;
			}

			return items;
		}

		public void QueryInventoryFailedEvent( string error )
		{
			Debug.LogException(new Exception(string.Concat("[BankBehavior] QueryInventoryFailed: ", error)));
			
			SaveCalls.Call(OnQueryInventoryFailed);
		}

		/// <summary>
		/// The purchase has reached the plugin, so the pending post-resume reset is cancelled.
		/// </summary>
		public void PurchaseCompleteAwaitingVerificationEvent(string[] data)
		{
			StopTimer();
		}

		public void PurchaseSucceededEvent( GooglePurchase purchase )
		{
			Debug.Log(string.Concat("PurchaseSucceededEvent(): ", purchase));

			SaveCalls.Call(OnPurchaseCompleteSucceeded, GetPurchaseJsonForServer(purchase));

			StopTimer();
		}

		public void PurchaseFailedEvent( string error )
		{
			// Here the failure is raised with true and no exception is logged; every other error
			// is logged and raised with false.
			if(error.Contains("response: -1005"))
			{
				//if user press close button on android billing activity
				//it causes known bug
				SaveCalls.Call(OnPurchaseCompleteFailed, true);
			}
			else
			{
				Debug.LogException(new Exception(string.Concat("[AndroidBillingBehavior] PurchaseFailedEvent: ", error)));
				SaveCalls.Call(OnPurchaseCompleteFailed, false);
			}
			
			StopTimer();
		}

		public void ConsumePurchaseSucceededEvent( GooglePurchase purchase )
		{
			SaveCalls.Call(OnConsumePurchaseSucceeded);
		}

		public void ConsumePurchaseFailedEvent( string error )
		{
			Debug.LogException(new Exception(string.Concat("[BankBehavior] ConsumeFailedEvent: ", error)));
			
			SaveCalls.Call(OnConsumePurchaseFailed);
		}
		#endregion

		/// <summary>
		/// Wraps the signed purchase for the server. Every double quote in originalJson is escaped,
		/// then the result is placed in a two-field object. For example, originalJson {"a":1} with
		/// signature S gives {"purchase":"{\"a\":1}","signature":"S"}.
		/// </summary>
		private static string GetPurchaseJsonForServer(GooglePurchase purchase)
		{
			StringBuilder json = new StringBuilder(purchase.originalJson);

			//adding "\" before data quotes
			//server needs it
			json.Replace("\"", "\\\"");

			json.Insert(0, "{\"purchase\":\"");
			json.Append("\",");
			json.Append("\"signature\":\"");
			json.Append(purchase.signature);
			json.Append("\"}");

			return json.ToString();
		}
	}
}
