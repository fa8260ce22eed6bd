/// <summary>
/// The shops' background sprites: shop index 0 is the first shop.
/// </summary>
public static class ShopSwitcher
{
	private const string BACK_SPRITE_FORMAT = "shop_back_{0:00}";

	public static string GetBackSpriteName(int shopIndex)
	{
		return string.Format(BACK_SPRITE_FORMAT, shopIndex + 1);
	}
}
