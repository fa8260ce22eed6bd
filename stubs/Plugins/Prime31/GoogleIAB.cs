// Stand-in for the Prime31 Google Play billing plug-in: the store calls; answers come a frame later through GoogleIABManager.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Prime31
{
	/// <summary>
	/// The store lists, of the product ids it is asked about, those that are on sale in
	/// storeProducts. Every purchase is answered unpaid (purchaseFailedEvent, cancelled); only a
	/// test that sets testPurchasesPaid gets paid purchases, which are then owned until consumed.
	/// </summary>
	public static class GoogleIAB
	{
		public const string PURCHASE_CANCELLED = "User canceled. (response: -1005:User cancelled)";

		/// <summary>Products on sale: product id to its price. Empty unless a test or the host fills it.</summary>
		public static readonly Dictionary<string, GoogleSkuInfo> storeProducts = new Dictionary<string, GoogleSkuInfo>();

		/// <summary>For tests only: when true, purchases are paid.</summary>
		public static bool testPurchasesPaid;

		private static bool sBound;
		private static int sOrderNumber;
		private static readonly List<GooglePurchase> sOwned = new List<GooglePurchase>();

		public static void init(string publicKey)
		{
			sBound = true;
			Answer(GoogleIABManager.RaiseBillingSupported);
		}

		public static void enableLogging(bool shouldEnable)
		{
		}

		public static void unbindService()
		{
			sBound = false;
		}

		public static void queryInventory(string[] skus)
		{
			if (!sBound)
			{
				Answer(() => GoogleIABManager.RaiseQueryInventoryFailed("billing service is not bound"));
				return;
			}
			List<GoogleSkuInfo> listed = new List<GoogleSkuInfo>();
			List<GooglePurchase> owned = new List<GooglePurchase>();
			foreach (string sku in skus ?? new string[0])
			{
				GoogleSkuInfo info;
				if (sku != null && storeProducts.TryGetValue(sku, out info))
				{
					listed.Add(new GoogleSkuInfo { productId = sku, price = info.price, currencyCode = info.currencyCode, priceAmountMicros = info.priceAmountMicros });
				}
				owned.AddRange(sOwned.FindAll(p => p.productId == sku));
			}
			Answer(() => GoogleIABManager.RaiseQueryInventorySucceeded(owned, listed));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (!sBound)
			{
				Answer(() => GoogleIABManager.RaisePurchaseFailed("billing service is not bound"));
				return;
			}
			if (!testPurchasesPaid)
			{
				Answer(() => GoogleIABManager.RaisePurchaseFailed(PURCHASE_CANCELLED));
				return;
			}
			if (sOwned.Exists(p => p.productId == sku))
			{
				Answer(() => GoogleIABManager.RaisePurchaseFailed("Item is already owned. (response: 7:Item Already Owned)"));
				return;
			}
			GooglePurchase purchase = MakePurchase(sku, developerPayload);
			sOwned.Add(purchase);
			Answer(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = sOwned.Find(p => p.productId == sku);
			if (!sBound || purchase == null)
			{
				Answer(() => GoogleIABManager.RaiseConsumePurchaseFailed("item is not owned: " + sku));
				return;
			}
			sOwned.Remove(purchase);
			Answer(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
		}

		private static GooglePurchase MakePurchase(string sku, string developerPayload)
		{
			sOrderNumber++;
			string orderId = "TEST." + sOrderNumber.ToString(CultureInfo.InvariantCulture);
			string token = Guid.NewGuid().ToString("N");
			SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
			json["orderId"] = orderId;
			json["productId"] = sku;
			json["purchaseState"].AsInt = 0;
			json["developerPayload"] = developerPayload ?? string.Empty;
			json["purchaseToken"] = token;
			return new GooglePurchase {
				productId = sku,
				originalJson = json.ToString(),
				// A test purchase carries no store signature.
				signature = string.Empty
			};
		}

		/// <summary>The store answers on a later frame, as the real one does.</summary>
		private static void Answer(Action answer)
		{
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(answer, true);
		}
	}
}
