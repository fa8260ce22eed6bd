/*
 * Builds a bot's item set from a player's equipped and inventory item ids looked up in the shop,
 * and judges item conflicts by type through ItemCrossTypes. The static AddItem applies the same
 * conflict rule to a plain list. GetAllItemsToBuy narrows the displayed items to those not yet
 * equipped.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

public class BotDrawerData : PlayerItems
{
	public BotDrawerData(Player p) : base(Shop.Instance.GetItemsById(p.equipedItemsIds), Shop.Instance.GetItemsById(p.inventoryItemsIds))
	{
	}

    protected override bool HasConflicts(Item one, Item two)
    {
        return ItemCrossTypes.instance.HasConflicts(one.type, two.type);
    }

	public static void AddItem(IList<Item> currentItems, Item item)
	{
		ItemCrossTypes t = ItemCrossTypes.instance;
		//удаляем вещи, конфликтующие с добавляемым.
		for (int i = currentItems.Count - 1; i >= 0; --i)
		{
			if (t.HasConflicts(currentItems[i].type, item.type))
				currentItems.RemoveAt(i);
		}
		//добавляем
		currentItems.Add(item);
	}

	public List<Item> GetAllItemsToBuy(bool addFreeItems)
	{
		List<Item> result = new List<Item>();

		foreach (Item item in GetDisplayedItems())
        {
            if (IsEquiped(item))
                continue;
            if (!addFreeItems && item.isFree)
                continue;
            result.Add(item);
        }

		return result;
	}
}
