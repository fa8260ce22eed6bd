/// <summary>
/// Tutorial variant of the clothing tabs. It offers only three tabs: lower, upper and shoes.
/// needShow replaces the inherited filter without calling it, so it skips the free-item and
/// opened-shop checks.
/// </summary>
public class ClothTutTabsContent : ClothTabsContent
{
	protected override System.Collections.Generic.List<Item> getAllTabContent(int tab)
	{
		switch(tab)
		{
			case 0: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_LB_CLOTHES);		
			case 1: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_UB_CLOTHES);
			case 2: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_SHOES);	
		}
		
		return null;
	}

    /// <summary>
    /// Дополнительная проверка при отображении вкладок для туториала.
    /// </summary>
    public override bool needShow(Item item)
    {
        // Keeps only level-1 items with no silver or gold price, then repeats the base visibility,
        // sex and resource checks.
        if (item.level != 1 || item.silverPrice != 0 || item.goldPrice != 0)
        {
            return false;
        }
        
        if (!item.visible)
        {
            return false;
        }
        if (item.sex != Singleton<User>.instance.playerData.sex)
        {
            return false;
        }
        if (!item.resourse.CanBeShowed())
        {
            return false;
        }
        return true;
    }
}
