using System.Collections.Generic;

/// <summary>
/// The game's catalogue, filled from the server's getShop answer: clothes and organs by category,
/// consumables, event items, house items and raws, plus the colours, styles and sets items refer
/// to. Every look-up that returns a list returns a new one, so callers may filter it.
/// </summary>
public class Shop
{
	/// <summary>
	/// A colour, style or set: id, name and icon.
	/// </summary>
	public struct param_t
	{
		public int id;
		public string name;
		public string icon;
	}

	private static Shop sInstance;

	public static Shop Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new Shop();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// Time stamp of the catalogue the client holds; empty until a catalogue arrives.
	/// </summary>
	public string version = string.Empty;

	private readonly Dictionary<Item.E_ItemType, Dictionary<int, Item>> mCloth = new Dictionary<Item.E_ItemType, Dictionary<int, Item>>();
	private readonly Dictionary<Item.E_ItemType, Dictionary<int, Item>> mOrgans = new Dictionary<Item.E_ItemType, Dictionary<int, Item>>();
	private readonly Dictionary<int, Consumable> mConsumables = new Dictionary<int, Consumable>();
	private readonly Dictionary<int, Item> mSpecialItems = new Dictionary<int, Item>();
	private readonly Dictionary<int, Furniture> mHouseItems = new Dictionary<int, Furniture>();
	private readonly Dictionary<int, Item> mRaws = new Dictionary<int, Item>();

	private readonly Dictionary<int, param_t> mColors = new Dictionary<int, param_t>();
	private readonly Dictionary<int, param_t> mStyles = new Dictionary<int, param_t>();
	private readonly Dictionary<int, param_t> mSets = new Dictionary<int, param_t>();

	#region filling

	public void AddColor(List<param_t> colors) { AddParams(mColors, colors); }
	public void AddStyle(List<param_t> styles) { AddParams(mStyles, styles); }
	public void AddSet(List<param_t> sets) { AddParams(mSets, sets); }

	/// <summary>
	/// Files a cloth under a category, which may differ from the item's own type (accessories go
	/// under EIT_HATS). An item with the same id is replaced.
	/// </summary>
	public void addCloth(Item item, Item.E_ItemType category)
	{
		RemoveClothById(item.id);
		GetCategory(mCloth, category).Add(item.id, item);
	}

	public void addOrgan(Item item, Item.E_ItemType category)
	{
		RemoveOrganById(item.id);
		GetCategory(mOrgans, category).Add(item.id, item);
	}

	public void addConsumable(Consumable item, Item.E_ItemType type) { mConsumables[item.id] = item; }
	public void addSpecialItem(Item item, Item.E_ItemType type) { mSpecialItems[item.id] = item; }
	public void addHouseItem(Furniture item, Item.E_ItemType type) { mHouseItems[item.id] = item; }
	public void addRawItem(Item item, Item.E_ItemType type) { mRaws[item.id] = item; }

	public void RemoveClothById(int id) { RemoveFromCategories(mCloth, id); }
	public void RemoveOrganById(int id) { RemoveFromCategories(mOrgans, id); }
	public void RemoveConsumableById(int id) { mConsumables.Remove(id); }
	public void RemoveSpecialItemById(int id) { mSpecialItems.Remove(id); }
	public void RemoveHouseItemById(int id) { mHouseItems.Remove(id); }
	public void RemoveRawById(int id) { mRaws.Remove(id); }

	/// <summary>
	/// Ends a catalogue update: clothes, organs and house items take their drawing data from the
	/// shop configs, and the skin colours are set up.
	/// </summary>
	public void SaveShop()
	{
		ApplyResources();
	}

	/// <summary>
	/// Gives each item its parts and icon from the shop configs once they have loaded (the loader
	/// calls this again then).
	/// </summary>
	public void ApplyResources()
	{
		ShopXMLLoader loader = ShopXMLLoader.Instance;
		if (loader.isLoaded)
		{
			ApplyConfigs(loader);
		}
		// Skin colours take the shared skin icon after the configs, so nothing overwrites it.
		Singleton<SkinLogic>.instance.OnSaveShop();
	}

	private void ApplyConfigs(ShopXMLLoader loader)
	{
		foreach (Item item in IterateAllCloth())
		{
			ApplyResource(item, loader.GetItem(ShopXMLData.EType.ECloth, item.name, item.typeName, item.sex));
		}
		foreach (Item item in IterateAllOrgans())
		{
			ApplyResource(item, loader.GetItem(ShopXMLData.EType.EOrgans, item.name, item.typeName, item.sex));
		}
		foreach (Furniture item in mHouseItems.Values)
		{
			ApplyResource(item, loader.GetItem(ShopXMLData.EType.EFurniture, item.name, item.typeName, item.sex));
		}
	}

	#endregion

	#region look-ups

	public Item GetClothById(int id) { return FindInCategories(mCloth, id); }
	public Item GetOrganById(int id) { return FindInCategories(mOrgans, id); }

	public Consumable GetConsumableById(int id)
	{
		Consumable item;
		mConsumables.TryGetValue(id, out item);
		return item;
	}

	public Item GetSpecialItemById(int id) { return Find(mSpecialItems, id); }
	public Item GetRawById(int id) { return Find(mRaws, id); }

	public Furniture GetHouseItemById(int id)
	{
		Furniture item;
		mHouseItems.TryGetValue(id, out item);
		return item;
	}

	/// <summary>
	/// Looks in every part of the catalogue.
	/// </summary>
	public Item GetItemById(int id)
	{
		Item item = GetClothById(id);
		if (item == null) item = GetOrganById(id);
		if (item == null) item = GetConsumableById(id);
		if (item == null) item = GetSpecialItemById(id);
		if (item == null) item = GetHouseItemById(id);
		if (item == null) item = GetRawById(id);
		return item;
	}

	/// <summary>
	/// Unknown ids are skipped; a null array gives an empty list.
	/// </summary>
	public List<Item> GetItemsById(IList<int> ids)
	{
		var result = new List<Item>();
		if (ids == null)
		{
			return result;
		}
		foreach (int id in ids)
		{
			Item item = GetItemById(id);
			if (item != null)
			{
				result.Add(item);
			}
		}
		return result;
	}

	public List<Item> GetClothesByIds(IList<int> ids) { return GetByIds(ids, GetClothById); }
	public List<Item> GetOrgansByIds(IList<int> ids) { return GetByIds(ids, GetOrganById); }

	public List<Furniture> GetHouseItemsByIds(IList<int> ids)
	{
		var result = new List<Furniture>();
		if (ids == null)
		{
			return result;
		}
		foreach (int id in ids)
		{
			Furniture item = GetHouseItemById(id);
			if (item != null)
			{
				result.Add(item);
			}
		}
		return result;
	}

	public List<Item> GetClothesByType(Item.E_ItemType category) { return new List<Item>(GetCategory(mCloth, category).Values); }
	public List<Item> GetOrgansByType(Item.E_ItemType type) { return new List<Item>(GetCategory(mOrgans, type).Values); }

	public Dictionary<int, Item> GetAllClothOfType(Item.E_ItemType category) { return new Dictionary<int, Item>(GetCategory(mCloth, category)); }
	public Dictionary<int, Item> GetOrgansByTypeAsDict(Item.E_ItemType type) { return new Dictionary<int, Item>(GetCategory(mOrgans, type)); }

	/// <summary>
	/// Organs sharing a non-empty group, such as the colours of one hair style.
	/// </summary>
	public List<Item> GetOrgansByGroup(string group)
	{
		var result = new List<Item>();
		if (string.IsNullOrEmpty(group))
		{
			return result;
		}
		foreach (Item item in IterateAllOrgans())
		{
			if (item.group == group)
			{
				result.Add(item);
			}
		}
		return result;
	}

	public List<Consumable> GetConsumableByType(Item.E_ItemType type)
	{
		var result = new List<Consumable>();
		foreach (Consumable item in mConsumables.Values)
		{
			if (item.type == type)
			{
				result.Add(item);
			}
		}
		return result;
	}

	public List<Item> GetClothesByLevel(int level) { return ByLevel(IterateAllCloth(), level); }
	public List<Item> GetOrgansByLevel(int level) { return ByLevel(IterateAllOrgans(), level); }

	public List<Item> GetHouseItemsByLevel(int level)
	{
		var result = new List<Item>();
		foreach (Furniture item in mHouseItems.Values)
		{
			if (item.level == level)
			{
				result.Add(item);
			}
		}
		return result;
	}

	public List<Item> GetAllCloth() { return new List<Item>(IterateAllCloth()); }
	public List<Item> GetAllOrgans() { return new List<Item>(IterateAllOrgans()); }
	public List<Furniture> GetAllHouseItems() { return new List<Furniture>(mHouseItems.Values); }

	public IEnumerable<Item> IterateAllCloth() { return IterateCategories(mCloth); }
	public IEnumerable<Item> IterateAllOrgans() { return IterateCategories(mOrgans); }

	public int[] GetColorIds()
	{
		var ids = new int[mColors.Count];
		mColors.Keys.CopyTo(ids, 0);
		return ids;
	}

	public param_t GetColorById(int id) { return FindParam(mColors, id); }
	public param_t GetStyleById(int id) { return FindParam(mStyles, id); }
	public param_t GetSetById(int id) { return FindParam(mSets, id); }

	#endregion

	#region helpers

	private static void ApplyResource(Item item, ItemResourceData data)
	{
		if (data != null)
		{
			item.ParseResources(data);
		}
	}

	private static void AddParams(Dictionary<int, param_t> dict, List<param_t> values)
	{
		foreach (param_t value in values)
		{
			dict[value.id] = value;
		}
	}

	private static param_t FindParam(Dictionary<int, param_t> dict, int id)
	{
		param_t value;
		dict.TryGetValue(id, out value);
		return value;
	}

	private static Dictionary<int, Item> GetCategory(Dictionary<Item.E_ItemType, Dictionary<int, Item>> categories, Item.E_ItemType category)
	{
		Dictionary<int, Item> items;
		if (!categories.TryGetValue(category, out items))
		{
			items = new Dictionary<int, Item>();
			categories.Add(category, items);
		}
		return items;
	}

	private static Item FindInCategories(Dictionary<Item.E_ItemType, Dictionary<int, Item>> categories, int id)
	{
		foreach (var items in categories.Values)
		{
			Item item;
			if (items.TryGetValue(id, out item))
			{
				return item;
			}
		}
		return null;
	}

	private static void RemoveFromCategories(Dictionary<Item.E_ItemType, Dictionary<int, Item>> categories, int id)
	{
		foreach (var items in categories.Values)
		{
			items.Remove(id);
		}
	}

	private static IEnumerable<Item> IterateCategories(Dictionary<Item.E_ItemType, Dictionary<int, Item>> categories)
	{
		foreach (var items in categories.Values)
		{
			foreach (Item item in items.Values)
			{
				yield return item;
			}
		}
	}

	private static Item Find(Dictionary<int, Item> dict, int id)
	{
		Item item;
		dict.TryGetValue(id, out item);
		return item;
	}

	private static List<Item> GetByIds(IList<int> ids, System.Func<int, Item> getter)
	{
		var result = new List<Item>();
		if (ids == null)
		{
			return result;
		}
		foreach (int id in ids)
		{
			Item item = getter(id);
			if (item != null)
			{
				result.Add(item);
			}
		}
		return result;
	}

	private static List<Item> ByLevel(IEnumerable<Item> items, int level)
	{
		var result = new List<Item>();
		foreach (Item item in items)
		{
			if (item.level == level)
			{
				result.Add(item);
			}
		}
		return result;
	}

	#endregion
}
