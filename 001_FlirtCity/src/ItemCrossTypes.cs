/*
 * Keeps, for each item type, the list of other item types it conflicts with, and answers whether
 * two types, or an item and a list of items, conflict. ParseServerData rebuilds the whole table,
 * so before it runs only same-type pairs conflict.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ItemCrossTypes : Singleton<ItemCrossTypes>
{
	private Dictionary<Item.E_ItemType, Item.E_ItemType[]> _crossTypes;

	public ItemCrossTypes()
	{
		_crossTypes = new Dictionary<Item.E_ItemType, Item.E_ItemType[]>();
	}

	public void ParseServerData(JSONNode a_json)
	{
		_crossTypes.Clear();
		List<Item.E_ItemType> types = new List<Item.E_ItemType>();
		JSONClass json = a_json.AsObject;
		foreach (KeyValuePair<string, JSONNode> item in json)
		{
			Item.E_ItemType type = Item.ParseType(item.Key);
			if (type == Item.E_ItemType.EIT_NONE)
			{
				continue;
			}
			// The buffer is reused for each key; ToArray copies it, so clearing it does not change
			// arrays already stored.
			types.Clear();
			foreach (JSONNode child in item.Value.Childs)
			{
				Item.E_ItemType crossType = Item.ParseType(child.Value);
				if (crossType != type && crossType != Item.E_ItemType.EIT_NONE)
				{
					types.Add(crossType);
				}
			}
			_crossTypes.Add(type, types.ToArray());
		}
	}

	/// <summary>
	/// Equal types always conflict. Otherwise only a_typeOne's list is read, so the check is
	/// one-way: if A lists B and B does not list A, (A, B) is true and (B, A) false.
	/// </summary>
	public bool HasConflicts(Item.E_ItemType a_typeOne, Item.E_ItemType a_typeTwo)
	{
		if (a_typeOne == a_typeTwo)
		{
			return true;
		}
		Item.E_ItemType[] crossTypes;
		if (_crossTypes.TryGetValue(a_typeOne, out crossTypes))
		{
			return ArrayHelper.Exists(crossTypes, a_typeTwo);
		}
		return false;
	}

	public bool HasConflicts(IList<Item> a_otherItems, Item a_item)
	{
		for (int i = 0; i < a_otherItems.Count; i++)
		{
			// Each other item's type is passed first, so its conflict list is the one consulted.
			if (HasConflicts(a_otherItems[i].type, a_item.type))
			{
				return true;
			}
		}
		return false;
	}
}
