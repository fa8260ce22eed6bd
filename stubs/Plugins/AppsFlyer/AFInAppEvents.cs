// Stand-in for the AppsFlyer analytics SDK: the names of its standard in-app events and their values.
public static class AFInAppEvents
{
	public const string LOGIN = "af_login";
	public const string PURCHASE = "af_purchase";
	public const string CURRENCY = "af_currency";
	public const string REVENUE = "af_revenue";
	public const string QUANTITY = "af_quantity";
}
