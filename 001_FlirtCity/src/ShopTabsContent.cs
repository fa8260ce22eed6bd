/*
 * Base class for shop tab providers. Asking for the tried-tab index returns the user's tried items
 * that they don't already own; ids that getItem cannot resolve are skipped. Any other tab gets the
 * subclass list, filtered in place through needShow.
 */
using System.Collections.Generic;

public abstract class ShopTabsContent
{

	public virtual List<Item> GetTabContent(int tab)
	{
		if (tab == GetTryedTabIndex())
		{
			return GetTryedItems();
		}

		List<Item> items = getAllTabContent(tab);

		// Iterates backwards so RemoveAt does not shift entries still to be checked.
		for(int i=items.Count-1; i>=0; i--)
		{
			if (!needShow(items[i]))
			{
				items.RemoveAt(i);
			}
		}

		return items;
	}

	public abstract int GetTryedTabIndex();

	public virtual bool needShow(Item item)
	{
		if (!item.visible) return false;
		if (item.sex != Singleton<User>.instance.playerData.sex) return false;
		if (!item.resourse.CanBeShowed()) return false;			
		return true;
	}
	
	protected abstract Item getItem(int id);
	
	protected abstract System.Collections.Generic.List<Item> getAllTabContent(int tab);
	
	private List<Item> GetTryedItems()
	{
		List<Item> items = new List<Item>();
		
		for (int i=0; i<Singleton<User>.instance.tryedItems.tryedItemsIds.Length; i++)
		{
			int id = Singleton<User>.instance.tryedItems.tryedItemsIds[i];
			
			bool bRes = Singleton<User>.instance.playerData.HasItem(id);
            if (bRes)
				continue;
			
			Item item = getItem(id);
			if (item != null)
				items.Add(item);
		}
		
		return items;
	}

    public abstract bool NeedShowTryItems();
}
