/// <summary>
/// Holds a string constant used as extra data for the wardrobe-to-shop button.
/// </summary>
public static class ClothShopDefines {
	public const string WARDROBE_TO_SHOP_BUTTON_EXTRA_DATA = "toShopButton";
}
