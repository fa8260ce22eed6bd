using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Items the player keeps in storage with their amounts. The server's "store" is an object of item
/// id to amount, or an array of {"id", "count"} entries; each parse replaces the whole storage.
/// </summary>
public class UserStorage
{
	private Dictionary<int, int> mItems = new Dictionary<int, int>();

	public void ParseStorage(JSONNode json)
	{
		mItems.Clear();
		if (json == null)
			return;

		JSONClass obj = json.AsObject;
		if (obj != null)
		{
			foreach (KeyValuePair<string, JSONNode> pair in obj)
			{
				int id;
				if (int.TryParse(pair.Key, out id))
					Set(id, pair.Value.AsInt);
			}
			return;
		}

		for (int i = 0; i < json.Count; i++)
			Set(json[i]["id"].AsInt, json[i]["count"].AsInt);
	}

	private void Set(int id, int amount)
	{
		if (amount > 0)
			mItems[id] = amount;
		else
			mItems.Remove(id);
	}

	public bool IsInStorage(int id)
	{
		return GetStorageItemAmmoById(id) > 0;
	}

	public int GetStorageItemAmmoById(int id)
	{
		int amount;
		mItems.TryGetValue(id, out amount);
		return amount;
	}

	public int GetStorageItemAmmoByItem(Item item)
	{
		return item == null ? 0 : GetStorageItemAmmoById(item.id);
	}

	/// <summary>
	/// Takes one of the item; the server's next answer gives the real amount.
	/// </summary>
	public void UseItem(int id)
	{
		int amount = GetStorageItemAmmoById(id);
		if (amount > 0)
			Set(id, amount - 1);
	}

	/// <summary>
	/// A new dictionary of the stored items of that type (items the shop does not know are left
	/// out) to their amounts.
	/// </summary>
	public Dictionary<Item, int> GetItemsByType(Item.E_ItemType type)
	{
		Dictionary<Item, int> result = new Dictionary<Item, int>();
		foreach (KeyValuePair<int, int> pair in mItems)
		{
			Item item = Shop.Instance.GetItemById(pair.Key);
			if (item != null && item.type == type)
				result[item] = pair.Value;
		}
		return result;
	}
}
