// Stand-in for the Prime31 Google Play billing plug-in: one purchase as the store reports it.
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string originalJson;
		public string signature;
	}
}
