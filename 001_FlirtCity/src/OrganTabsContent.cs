/*
 * Builds the appearance shop tabs. Each tab maps to an organ type, and tabs 1 and 2 depend on
 * mPlayer.sex, so SetPlayer must run before those tabs are requested. needShow returns true, so
 * the base filter keeps everything. The real visibility filter, RealNeedShow, runs per group
 * inside PrepareTabContent, and each group collapses to one representative item. Skin colours come
 * separately from GetSkinTabContent, filtered the same way and sorted by label.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OrganTabsContent : ShopTabsContent
{
    protected Player mPlayer;

    public void SetPlayer(Player player)
    {
        mPlayer = player;
    }

    protected override System.Collections.Generic.List<Item> getAllTabContent(int tab)
    {
        switch(tab)
        {
            case 0: return PrepareTabContent(Shop.Instance.GetOrgansByType(Item.E_ItemType.EIT_EYES));
            case 1: 
                if(mPlayer.sex) 
				{
					return PrepareTabContent(Shop.Instance.GetOrgansByType(Item.E_ItemType.EIT_MOUTH));
				}
                else 
				{
					return PrepareTabContent(Shop.Instance.GetOrgansByType(Item.E_ItemType.EIT_BROWS));    
				}
            case 2: 
                if(mPlayer.sex) 
				{
					return PrepareTabContent(Shop.Instance.GetOrgansByType(Item.E_ItemType.EIT_SPECIAL_FEATURES));
				}
                else 
				{
					return PrepareTabContent(Shop.Instance.GetOrgansByType(Item.E_ItemType.EIT_MOUTH));
				}
            case 3: return PrepareTabContent(Shop.Instance.GetOrgansByType(Item.E_ItemType.EIT_HAIR));
        }

        return null;
    }

    /// <summary>
    /// Collapses a type's list to one entry per group. allInplace records every member of each
    /// group already handled. A later item from the same group is then skipped, even if it is the
    /// one that would be shown.
    /// </summary>
    protected List<Item> PrepareTabContent(List<Item> items)
    {
        List<Item> result = new List<Item>();
        List<Item> allInplace = new List<Item>();
        for (int i = 0; i < items.Count; ++i)
        {
			if (allInplace.Contains(items[i]))
			{
				continue;
			}
			
			List<Item> itemsInGroup = Shop.Instance.GetOrgansByGroup(items[i].group);
			// An item whose group lookup returns nothing is treated as a group of its own.
			if (itemsInGroup.Count == 0)
			{
				itemsInGroup.Add(items[i]);
			}
			
			foreach (Item inGroupItem in itemsInGroup)
			{
				allInplace.Add(inGroupItem);
			}
			
			// Removes hidden members and sorts the rest by first colour id. The list is modified
			// in place.
			itemsInGroup = PrepareItemsInGroup(itemsInGroup);
			
			// If every member was hidden, the group adds nothing. Example: visible A (colour 3)
			// and B (colour 1), neither flagged main: sorted B, A, so B represents the group.
			Item mainInGroup = GetMainInGroup(itemsInGroup);
			if (mainInGroup != null)
			{
				result.Add(mainInGroup);
			}
        }

        return result;
    }

    public List<Item> PrepareItemsInGroup(List<Item> itemsInGroup)
    {
        for (int i = itemsInGroup.Count - 1; i >= 0; --i)
        {
            if (!RealNeedShow(itemsInGroup[i]))
            {
                itemsInGroup.RemoveAt(i);
            }
        }
        
        itemsInGroup.Sort(CompareItemsByColor);
        
        return itemsInGroup;
    }

    private Item GetMainInGroup(List<Item> itemsInGroup)
    {
		for (int i = 0; i < itemsInGroup.Count; ++i)
		{
			if (itemsInGroup[i].mainInGroup)
			{
				return itemsInGroup[i];
			}
		}
		
		if (itemsInGroup.Count > 0)
		{
			return itemsInGroup[0];
		}

        return null;
    }

    /// <summary>
    /// Items with no colour ids are logged and sorted after items that have them; if both lack ids,
    /// a goes after b.
    /// </summary>
    private int CompareItemsByColor(Item a, Item b)
    {
		if (a.colorIds.Length == 0)
		{
			Debug.LogException(new System.Exception("Organ without color id:" + a.id));
			return 1;
		}
		
		if (b.colorIds.Length == 0)
		{
			Debug.LogException(new System.Exception("Organ without color id:" + b.id));
			return -1;
		}
		
		return a.colorIds[0].CompareTo(b.colorIds[0]);
    }

    public override bool NeedShowTryItems()
    {
        return false;
    }

    public override int GetTryedTabIndex()
    {
        return 6; 
    }
    
    protected override Item getItem(int id)
    {
        return Shop.Instance.GetOrganById(id);
    }

    /// <summary>
    /// Hook for subclasses to tighten the filter; it is applied only during grouping and skin
    /// filtering.
    /// </summary>
    public virtual bool RealNeedShow(Item item)
    {
        return base.needShow(item);
    }
    
    public override bool needShow(Item item)
    {
		return true;
    }

    /// <summary>
    /// Removes hidden entries from the list returned by the shop, walking backwards so removals
    /// don't skip entries, then sorts by label.
    /// </summary>
    public List<Item> GetSkinTabContent()
    {
        List<Item> itemsInGroup = Shop.Instance.GetOrgansByType(Item.E_ItemType.EIT_SKIN_COLOR);
        
        for (int i = itemsInGroup.Count - 1; i >= 0; --i)
        {
            if (!RealNeedShow(itemsInGroup[i]))
            {
                itemsInGroup.RemoveAt(i);
            }
        }
        
        itemsInGroup.Sort(SortByName);
        
        return itemsInGroup;
    }

    private int SortByName(Item a, Item b)
    {
        return a.label.CompareTo(b.label);
    }
}
