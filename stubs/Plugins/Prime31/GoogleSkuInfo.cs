// Stand-in for the Prime31 Google Play billing plug-in: one product as the store lists it.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
		public string currencyCode;
		public long priceAmountMicros;
	}
}
