using System.Collections.Generic;

/// <summary>
/// Consumables for a buff tab: in the shop all the shop has of the type, in storage those of the
/// type the player owns.
/// </summary>
public static class BuffItemGetter
{
	public static List<Consumable> getAllItems(bool isShop, Item.E_ItemType type)
	{
		List<Consumable> result = new List<Consumable>();

		if (isShop)
		{
			List<Consumable> shopItems = Shop.Instance.GetConsumableByType(type);
			if (shopItems != null)
				result.AddRange(shopItems);
			return result;
		}

		Dictionary<Item, int> stored = Singleton<User>.instance.GetItemsFromStorageByType(type);
		if (stored == null)
			return result;

		foreach (KeyValuePair<Item, int> pair in stored)
		{
			Consumable consumable = pair.Key as Consumable;
			if (consumable != null && pair.Value > 0)
				result.Add(consumable);
		}
		return result;
	}
}
