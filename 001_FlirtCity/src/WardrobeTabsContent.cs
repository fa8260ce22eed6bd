/// <summary>
/// Tabs for the user's own wardrobe. They are the same six clothes tabs, but each lists only ids
/// from m_UserItems found in the shop's catalogue of that type. The tried-tab index is -1, so no
/// non-negative tab counts as the tried tab. needShow keeps every item.
/// </summary>
public class WardrobeTabsContent : ShopTabsContent
{
	private BotDrawerData  m_UserItems;
	
	public void SetUserItems(BotDrawerData userItems)
	{
		m_UserItems = userItems;
	}
	
	public override int GetTryedTabIndex()
    {
        return -1; 
    }

    public override bool NeedShowTryItems()
    {
        return false;
    }
	
	protected override Item getItem(int id)
	{
		return Shop.Instance.GetClothById(id);
	}

	protected override System.Collections.Generic.List<Item> getAllTabContent(int tab)
	{
		switch(tab)
		{
			case 0: return getItemsForType(Item.E_ItemType.EIT_LB_CLOTHES);
			case 1: return getItemsForType(Item.E_ItemType.EIT_UB_CLOTHES);
			case 2: return getItemsForType(Item.E_ItemType.EIT_FULL_CLOTHES);
			case 3: return getItemsForType(Item.E_ItemType.EIT_SHOES);
			case 4: return getItemsForType(Item.E_ItemType.EIT_HATS);
			case 5: return getItemsForType(Item.E_ItemType.EIT_ANIMALS);
		}
		
		return null;
	}

    public override bool needShow(Item item)
    {
		return true;
    }
	
	/// <summary>
	/// Returns an empty list until SetUserItems supplies data. Items follow the order of GetAllIDs.
	/// Ids missing from this type's dictionary are skipped, so each owned item lands only in its
	/// own type's tab.
	/// </summary>
	private System.Collections.Generic.List<Item> getItemsForType(Item.E_ItemType type)
	{
		System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
		
		if (m_UserItems == null)
			return items;
		
		System.Collections.Generic.Dictionary<int, Item> theItems = Shop.Instance.GetAllClothOfType(type);
		
		foreach (int id in m_UserItems.GetAllIDs())
		{
            Item item;
            if (theItems.TryGetValue(id, out item))
				items.Add(item);
		}
		
		return items;
	}
}
