/*
 * Tracks a player's items in three sets: equipped, inventory, and a displayed view that lays items
 * being tried on over the equipped ones. The subclass decides which items clash through
 * HasConflicts. Try, buy, use, drop and sell first change the equipped and inventory sets, then
 * rebuild the displayed set, mostly through UpdateDisplayView, which keeps tried items and lets
 * them hide the equipped items they clash with. Most operations return a new list copied from the
 * displayed set, so changing the result leaves the sets alone; SellItem returns the equipped set
 * instead.
 */
using System.Collections.Generic;
using System.Text;

public abstract class PlayerItems
{
	private HashSet<Item> mEquipedItems;
	private HashSet<Item> mInventoryItems;

	/// <summary>
	/// Equipped items plus tried items; a tried item hides a conflicting equipped item only here,
	/// never in mEquipedItems.
	/// </summary>
	private HashSet<Item> mDisplayedItems;

	public PlayerItems(IList<Item> equipedItems, IList<Item> inventoryItems)
	{
		Reset(equipedItems, inventoryItems);
	}

	/// <summary>
	/// Null lists count as empty and the given lists are copied into new sets; any tried items are
	/// discarded because the view restarts as the equipped set.
	/// </summary>
	public void Reset(IList<Item> equipedItems, IList<Item> inventoryItems)
	{
		if (equipedItems == null)
		{
			mEquipedItems = new HashSet<Item>();
		}
		else
		{
			mEquipedItems = new HashSet<Item>(equipedItems);
		}

		if (inventoryItems == null)
		{
			mInventoryItems = new HashSet<Item>();
		}
		else
		{
			mInventoryItems = new HashSet<Item>(inventoryItems);
		}

		mDisplayedItems = new HashSet<Item>(mEquipedItems);
	}

	#region data manipulating methods

	public bool IsMatch(Player p)
	{
		return IsMatch(p.equipedItemsIds, p.inventoryItemsIds);
	}

	public bool IsMatch(IList<int> equipedIDs, IList<int> inventoryIDs)
	{
		// Each set must match its ID list in size and membership, e.g. equipped IDs [3, 7] match
		// equipped items with IDs 7 and 3 but not a set holding only item 3.
		return IsMatchElements(equipedIDs, mEquipedItems) && IsMatchElements(inventoryIDs, mInventoryItems);
	}

	public bool HasItem(Item item)
	{
		return IsEquiped(item) || InInventory(item);
	}

	public bool IsEquiped(Item item)
	{
		return mEquipedItems.Contains(item);
	}

	public bool InInventory(Item item)
	{
		return mInventoryItems.Contains(item);
	}

	//assumes there is 'More' then 'Equiped'
	public bool IsOn(Item item)
	{
		return mDisplayedItems.Contains(item) || mEquipedItems.Contains(item);
	}

	public bool IsDisplayed(Item item)
	{
		return mDisplayedItems.Contains(item);
	}

	public IList<Item> GetItemsToUntry(Item item)
	{
		return GetConflictedItems(mDisplayedItems, item);
	}

	public IEnumerable<Item> GetDisplayedItems()
	{
		return mDisplayedItems;
	}

	public IList<Item> TryItem(Item item)
	{
		// AddItem evicts anything in the view that conflicts with the new item, then the rebuild
		// lays the remaining tried items over the equipped set again.
		AddItem(mDisplayedItems, item);
		UpdateDisplayView();
		return new List<Item>(mDisplayedItems);
	}

	public IList<Item> UntryItem(Item item)
	{
		mDisplayedItems.Remove(item);
		UpdateDisplayView();
		return new List<Item>(mDisplayedItems);
	}

	public IList<Item> UseAndTryItem(Item item)
	{
		// The item is tried first; only when it is not already equipped is it then moved from
		// inventory into the equipped set, and that second result replaces the first.
		var result = TryItem(item);
		if (!IsEquiped(item))
		{
			result = UseItem(item);
		}
		return result;
	}

	public void ClearTriedItems()
	{
		ResetDisplayView();
	}

	public IList<Item> BuyItem(Item item, bool resetDisplayView = false)
	{
		// Conflicting tried items leave the view before equipping, so the rebuild does not lay
		// them back over the newly bought item.
		IList<Item> conflictingItems = GetConflictedItems(mDisplayedItems, item);
		foreach (Item conflictItem in conflictingItems)
		{
			mDisplayedItems.Remove(conflictItem);
		}
		AddToEquiped(item);
		if (resetDisplayView)
		{
			ResetDisplayView();
		}
		else
		{
			UpdateDisplayView();
		}
		return new List<Item>(mDisplayedItems);
	}

	public List<Item> SellItem(Item item)
	{
		bool isRemoved = mEquipedItems.Remove(item);
		if (isRemoved)
		{
			// A sold equipped item leaves its slot empty, so the slot's default item, if any, is
			// equipped in its place; an item found only in the inventory is just removed.
			Item defaultItem = GetDefaultItemForSlotFromItem(item);
			if (defaultItem != null)
			{
				UseItem(defaultItem);
			}
		}
		else
		{
			isRemoved = mInventoryItems.Remove(item);
		}
		// Selling drops every tried item from the view.
		ResetDisplayView();
		return new List<Item>(mEquipedItems);
	}

	public IList<Item> UseItem(Item item)
	{
		return UseDropItem(item, mInventoryItems, "[PlayerItems] try to use item not from inventory", AddToEquiped);
	}

	public IList<Item> DropItem(Item item)
	{
		// Default items cannot be dropped; the call changes nothing and returns the current view.
		if (Settings.defaultItems.Contains(item.id))
		{
			return new List<Item>(mDisplayedItems);
		}
		// The dropped item moves from equipped to inventory and off the view; afterwards the
		// slot's default furniture is equipped so the slot does not stay empty.
		var result = UseDropItem(item, mEquipedItems, "[PlayerItems] try to drop item that is not in collection", ((itemToAdd) =>
		{
			mInventoryItems.Add(itemToAdd);
			mDisplayedItems.Remove(item);
		}));

		Item defaultitem = GetDefaultItemForSlotFromItem(item);
		if (defaultitem != null)
		{
			result = UseItem(defaultitem);
		}
		return result;
	}

	public IList<Item> DropAndUntryItem(Item item)
	{
		var result = DropItem(item);
		if (mDisplayedItems.Contains(item))
		{
			result = UntryItem(item);
		}
		return result;
	}

	private Item GetDefaultItemForSlotFromItem(Item item)
	{
		// Only furniture has a default per slot: the first entry of Settings.defaultItems that is
		// furniture with the same slot wins, and any other item gives null.
		if (item.isFurniture())
		{
			var furniture = item as Furniture;
			for (int i = 0; i < Settings.defaultItems.Count; i++)
			{
				var defaultItem = Shop.Instance.GetItemById(Settings.defaultItems[i]);
				if (defaultItem.isFurniture())
				{
					var defaultFurniture = defaultItem as Furniture;
					if (furniture.slot == defaultFurniture.slot)
					{
						return defaultItem;
					}
				}
			}
		}
		return null;
	}

	#endregion

	#region data access methods

	public IEnumerable<int> GetAllIDs()
	{
		foreach (Item item in mEquipedItems)
		{
			yield return item.id;
		}
		foreach (Item item in mInventoryItems)
		{
			yield return item.id;
		}
	}

	public bool CheckDisplayItems(ICollection<int> controllItems)
	{
		// True only when the view holds exactly the items whose IDs are given, by count and
		// membership.
		return IsMatchElements(controllItems, mDisplayedItems);
	}

	#endregion

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("[PlayerItems]");
		// Produces text such as "[PlayerItems] displayed: 1, 2 equiped: 1 inventory: 5", each
		// section's IDs joined by commas.
		AddIDsToString(sb, " displayed: ", mDisplayedItems);
		AddIDsToString(sb, " equiped: ", mEquipedItems);
		AddIDsToString(sb, " inventory: ", mInventoryItems);
		return sb.ToString();
	}

	private static void AddIDsToString(StringBuilder sb, string prefix, ICollection<Item> items)
	{
		bool isFirst = true;
		sb.Append(prefix);

		foreach (Item item in items)
		{
			if (isFirst)
			{
				isFirst = false;
			}
			else
			{
				sb.Append(", ");
			}
			sb.Append(item.id);
		}
	}

	/// <summary>
	/// Shared by UseItem and DropItem: takes the item out of the source set, lets addFunction place
	/// it through SaveCalls.Call, then rebuilds the view.
	/// </summary>
	private IList<Item> UseDropItem(Item item, HashSet<Item> from, string errorMessage, System.Action<Item> addFunction)
	{
		from.Remove(item);
		SaveCalls.Call(addFunction, item);
		UpdateDisplayView();
		return new List<Item>(mDisplayedItems);
	}

	private void AddToEquiped(Item item)
	{
		//first remove conflicted items
		IList<Item> conflicted = GetConflictedItems(mEquipedItems, item);
		// Conflicting equipped items go back to the inventory and off the view, so the new item
		// never stays equipped alongside an item it conflicts with.
		for (int i = 0; i < conflicted.Count; i++)
		{
			mDisplayedItems.Remove(conflicted[i]);
			mEquipedItems.Remove(conflicted[i]);
			mInventoryItems.Add(conflicted[i]);
		}
		mDisplayedItems.Add(item);
		mEquipedItems.Add(item);
	}

	private void AddItem(ICollection<Item> currentItems, Item newItem)
	{
		// Conflicts are collected first and removed after the loop, because removing from a
		// HashSet while enumerating it throws.
		List<Item> removeItems = new List<Item>();
		foreach (Item current in currentItems)
		{
			if (HasConflicts(current, newItem))
			{
				removeItems.Add(current);
			}
		}
		foreach (Item item in removeItems)
		{
			currentItems.Remove(item);
		}
		currentItems.Add(newItem);
	}

	private IList<Item> GetConflictedItems(IEnumerable<Item> otherItems, Item item)
	{
		List<Item> missleading = new List<Item>();
		foreach (Item newItem in otherItems)
		{
			if (HasConflicts(newItem, item))
			{
				missleading.Add(newItem);
			}
		}
		return missleading;
	}

	private void UpdateDisplayView()
	{
		// Equipped items come out first so only tried items are copied aside; the view is then
		// reset to the equipped set and each tried item is re-added, evicting what it conflicts
		// with. Example: equipped hat A and shirt B, tried hat C that conflicts with A: the view
		// becomes B and C.
		mDisplayedItems.ExceptWith(mEquipedItems);
		List<Item> previousView = new List<Item>(mDisplayedItems);
		ResetDisplayView();
		foreach (Item p in previousView)
		{
			AddItem(mDisplayedItems, p);
		}
	}

	protected abstract bool HasConflicts(Item one, Item two);

	private void ResetDisplayView()
	{
		mDisplayedItems.Clear();
		foreach (var previous in mEquipedItems)
		{
			mDisplayedItems.Add(previous);
		}
	}

	private static bool IsMatchElements(ICollection<int> ids, ICollection<Item> items)
	{
		// Equal counts plus every item's ID found in ids; e.g. ids [4, 9] match items with IDs 9
		// and 4, while [4, 4] against those items fails on item 9.
		if (items.Count != ids.Count)
		{
			return false;
		}

		foreach (Item item in items)
		{
			if (!ids.Contains(item.id))
			{
				return false;
			}
		}
		return true;
	}

	private static bool IsMatchElements(ICollection<Item> oneItems, ICollection<Item> otherItems)
	{
		if (oneItems.Count != otherItems.Count)
		{
			return false;
		}

		foreach (Item item in oneItems)
		{
			if (!otherItems.Contains(item))
			{
				return false;
			}
		}
		return true;
	}
}
