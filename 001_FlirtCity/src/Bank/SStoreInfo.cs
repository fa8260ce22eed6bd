/*
 * Store listing for one product: id, price text, currency code and numeric price.
 */
namespace Bank
{
	public struct SStoreInfo
	{
		public string id;
		public string price;
		public string currencyCode;
		public float microPrice;
	}
}
