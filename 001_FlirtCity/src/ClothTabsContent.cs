/*
 * Supplies the clothing shop's tab lists. The tab index picks a clothes type from Shop.Instance,
 * and the base GetTabContent filters that list through needShow. This override keeps the base
 * visibility checks, then drops free items and items whose level band maps to a shop the user has
 * not opened. Tab 6 is the tried-items tab.
 */
using System.Collections.Generic;

public class ClothTabsContent : ShopTabsContent
{
	private int m_ShopID = 0;
	
	public void SetShopID(int shopID) { m_ShopID = shopID; }
	public int GetShopID() { return m_ShopID; }
	
	protected override List<Item> getAllTabContent(int tab)
	{
		switch(tab)
		{
			case 0: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_LB_CLOTHES);
			case 1: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_UB_CLOTHES);
			case 2: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_FULL_CLOTHES);
			case 3: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_SHOES);
			case 4: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_HATS);
			case 5: return Shop.Instance.GetClothesByType(Item.E_ItemType.EIT_ANIMALS);
		}
		
		return null;
	}

    public override bool NeedShowTryItems()
    {
        return true; 
    }

    public override int GetTryedTabIndex()
    {		
       return 6;
    }
	
	protected override Item getItem(int id)
	{
		return Shop.Instance.GetClothById(id);
	}

    public override bool needShow(Item item)
    {
        if (!base.needShow(item))
        {
            return false;
        }

        if (item.isFree)
        {
            return false;
        }
		
		return checkItemShop(item);
	}

    /// <summary>
    /// Maps the item's level to a shop index by finding the band [shopsOpenLevels[i],
    /// shopsOpenLevels[i+1]) that holds it. bShopID takes each i in turn, so a level that matches
    /// no band ends on the last index. Example with levels {1,5,10}: level 7 breaks at i=1, giving
    /// 1; level 12 runs to the end, giving 2.
    /// </summary>
    private bool checkItemShop(Item item)
    {
        // Stays 1 only when shopsOpenLevels is empty and the loop never runs.
        int bShopID = 1; 

        for ( int i = 0; i < Settings.shopsOpenLevels.Length; ++i )
        {
            bShopID = i;
            
            if( i + 1 < Settings.shopsOpenLevels.Length &&
                item.level >= Settings.shopsOpenLevels[i] &&
                item.level < Settings.shopsOpenLevels[i + 1] )
            {
                break;
            }
        }
        
        if (Singleton<User>.instance.IsShopOpened(bShopID))
        {
            return true;
        }
        return false;
    }

	private bool checkItemLevel(Item item)
	{
		if (item.level < Settings.shopsOpenLevels[m_ShopID])
		{
			return false;
		}
		
		if (Settings.shopsOpenLevels.Length == m_ShopID + 1)
		{
			return true;
		}
		
		return item.level < Settings.shopsOpenLevels[m_ShopID+1];
	}
}
