/*
 * Tracks which unlocks the player has not yet looked at, sorted into E_Type categories along with
 * the level that unlocked each. On each level-up event AddInfoForLevel runs once per level. It
 * asks the Add* helpers to scan settings arrays, shop catalogues, jobs and house rooms for entries
 * whose unlock level equals the new level, filtering by the player's sex where they check it. UI
 * code then queries IsNew and the GetItemsCount overloads for badges, and calls RemoveItem once an
 * entry is seen, which raises OnNewItemsViewed. Reset empties both the entries and the record of
 * processed levels, so levels can be filled again.
 */
using System.Collections.Generic;

public class UserNewItemsInfo
{
    public enum E_Type
    {
        Show,
        Shop,
        Buff,
        Work,
        Energetic,
        LbClothes,
        UbClothes,
        FullClothes,
        Shoes,
        Hats,
        Pets,
        Eyes,
        Hair,
        Nose,
        Mouth,
        SkinColor,
        SpecialFeatures,
        Brows,
        None,
        Furniture,
        Room
    }

    /// <summary>
    /// One pending entry: the id within its category (item id, job id, room enum value, or array
    /// index for shows and shops) and the level that unlocked it.
    /// </summary>
    private struct ItemData
    {
        public int id;
        public int level;

        public ItemData(int id, int level)
        {
            this.id = id;
            this.level = level;
        }
    }

    /// <summary>
    /// Pending entries per category. A category gets a list, possibly empty, the first time
    /// GetListByType is asked for it, and entries keep insertion order.
    /// </summary>
    private Dictionary<E_Type, List<ItemData>> mItems;

    /// <summary>
    /// Levels already processed by AddInfoForLevel, so repeated level-up notifications for the same
    /// level add nothing twice.
    /// </summary>
    private List<int> mAddedLevels;

    /// <summary>
    /// Maps shop item types to categories; filled once in the constructor by FillTypes and read by
    /// ItemTypeToNewItemType.
    /// </summary>
    private Dictionary<Item.E_ItemType, E_Type> mTypes;

    public event System.Action OnReceiveNewLevel;
    public event System.Action OnNewItemsViewed;

    public UserNewItemsInfo()
    {
        mItems = new Dictionary<E_Type, List<ItemData>>();
        mAddedLevels = new List<int>();
        mTypes = new Dictionary<Item.E_ItemType, E_Type>();
        FillTypes();
        // Subscribes to level-ups so each new level feeds AddInfoForLevel without a caller having
        // to do it.
        GameEventsDispatcher.OnLevelUp += AddInfoForLevel;
    }

    public void AddInfoForLevel(int level)
    {
        if (mAddedLevels.Contains(level))
            return;

        // The level is recorded before scanning, so it counts as processed even if it has nothing
        // to unlock.
        mAddedLevels.Add(level);

        AddNewShow(level);
        AddNewShop(level);
        AddNewBuffs(level);
        AddNewWork(level);
        AddEnergeticSlot(level);
        AddNewClothes(level);
        AddNewOrgans(level);
        AddNewFurniture(level);
        AddNewRooms(level);

        // Raised only after every category has been scanned, so listeners reading GetItemsCount
        // see the complete set for the level.
        SaveCalls.Call(OnReceiveNewLevel);
    }

    /// <summary>
    /// Linear scan of the category's list by id only; a category never filled returns false.
    /// </summary>
    public bool IsNew(E_Type type, int id)
    {
        List<ItemData> array;
        if (mItems.TryGetValue(type, out array))
        {
            for (int i = 0; i < array.Count; ++i)
            {
                if (array[i].id == id)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Organs are cleared a whole group at a time. If the shop knows the id and it is an organ,
    /// every organ of that group is removed from the given category, and each removal raises
    /// OnNewItemsViewed once. Any other id, or one the shop does not know, removes just the first
    /// matching entry.
    /// </summary>
    public void RemoveItem(E_Type type, int id)
    {
        var item = Shop.Instance.GetItemById(id);
        if (item != null && item.isOrgan())
        {
            var organs = Shop.Instance.GetOrgansByGroup(item.group);
            RemoveNewOrgans(type, organs);
        }
        else
            RemoveNewItem(type, id);
    }

    public int GetItemsCount(E_Type type)
    {
        List<ItemData> list;
        if (mItems.TryGetValue(type, out list))
            return list.Count;

        return 0;
    }

    /// <summary>
    /// Counts entries in the category unlocked at exactly that level. For example, Shop entries at
    /// levels 3, 5 and 5 give 2 for level 5 and 0 for level 4.
    /// </summary>
    public int GetItemsCount(E_Type type, int level)
    {
        var result = 0;

        List<ItemData> array;
        if (mItems.TryGetValue(type, out array))
        {
            for (int i = 0; i < array.Count;++i)
            {
                if (array[i].level == level)
                    result += 1;
            }
        }

        return result;
    }

    /// <summary>
    /// Several shop types share one category: accessories, rings and wings all fall under Hats, and
    /// all room decoration falls under Furniture. Types with no mapping give None.
    /// </summary>
    public E_Type ItemTypeToNewItemType(Item.E_ItemType type)
    {
        E_Type result;
        if (mTypes.TryGetValue(type, out result))
            return result;

        return E_Type.None;
    }

    /// <summary>
    /// Appends directly, outside the per-level guard, so it adds an entry each time it is called.
    /// </summary>
    public void AddNewRoom(int roomId, int level)
    {
        List<ItemData> array = GetListByType(E_Type.Room);
        array.Add(new ItemData(roomId, level));
    }

    /// <summary>
    /// Clearing mAddedLevels as well lets AddInfoForLevel refill levels that were already
    /// processed.
    /// </summary>
    public void Reset()
    {
        mItems.Clear();
        mAddedLevels.Clear();
    }

    private void FillTypes()
    {
        mTypes[Item.E_ItemType.EIT_NONE] = E_Type.None;
        mTypes[Item.E_ItemType.EIT_EYES] = E_Type.Eyes;
        mTypes[Item.E_ItemType.EIT_HAIR] = E_Type.Hair;
        mTypes[Item.E_ItemType.EIT_NOSE] = E_Type.Nose;
        mTypes[Item.E_ItemType.EIT_MOUTH] = E_Type.Mouth;
        mTypes[Item.E_ItemType.EIT_SKIN_COLOR] = E_Type.SkinColor;
        mTypes[Item.E_ItemType.EIT_SPECIAL_FEATURES] = E_Type.SpecialFeatures;
        mTypes[Item.E_ItemType.EIT_BROWS] = E_Type.Brows;
        mTypes[Item.E_ItemType.EIT_SHOES] = E_Type.Shoes;
        mTypes[Item.E_ItemType.EIT_LB_CLOTHES] = E_Type.LbClothes;
        mTypes[Item.E_ItemType.EIT_UB_CLOTHES] = E_Type.UbClothes;
        mTypes[Item.E_ItemType.EIT_FULL_CLOTHES] = E_Type.FullClothes;
        mTypes[Item.E_ItemType.EIT_HATS] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_ACCESSORIES] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_BANGLES_LEFT] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_BANGLES_RIGHT] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_EARRINGS] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_NECKLACES] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_ANIMALS] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_HANDBAG] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_OUTDOOR_ACCSS] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_GLOVES] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_SCARF] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_RING_LEFT] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_RING_RIGHT] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_BIG_BANGLES_LEFT] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_BANGLES_DOUBLE] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_WINGS] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_KEEP_IN_HAND] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_GLOVES_LONG] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_ITEM_IN_THE_MOUTH] = E_Type.Hats;
        mTypes[Item.E_ItemType.EIT_BUFFS] = E_Type.Buff;
        mTypes[Item.E_ItemType.EIT_ENERGETICS] = E_Type.Energetic;
        mTypes[Item.E_ItemType.EIT_WALLPAPER] = E_Type.Furniture;
        mTypes[Item.E_ItemType.EIT_FLOOR] = E_Type.Furniture;
        mTypes[Item.E_ItemType.EIT_FURNITURE] = E_Type.Furniture;
        mTypes[Item.E_ItemType.EIT_MISC] = E_Type.Furniture;
        mTypes[Item.E_ItemType.EIT_DEVICE] = E_Type.Furniture;
        mTypes[Item.E_ItemType.EIT_WINDOW] = E_Type.Furniture;
    }

    /// <summary>
    /// Creates and stores an empty list on first request, so callers can add without checking.
    /// Every scan therefore leaves its category present even when it finds nothing.
    /// </summary>
    private List<ItemData> GetListByType(E_Type type)
    {
        List<ItemData> array;
        mItems.TryGetValue(type, out array);

        if (array == null)
        {
            array = new List<ItemData>();
            mItems[type] = array;
        }

        return array;
    }

    /// <summary>
    /// The index into Settings.showLevelsByType is the show's id. With levels {1, 5, 5} and level
    /// 5, the ids 1 and 2 are added.
    /// </summary>
    private void AddNewShow(int level)
    {
        List<ItemData> array = GetListByType(E_Type.Show);

        for (int i = 0; i < Settings.showLevelsByType.Length; ++i)
        {
            if (level == Settings.showLevelsByType[i])
                array.Add(new ItemData(i, level));
        }
    }

    /// <summary>
    /// Same index-as-id rule as for shows, applied over Settings.shopsOpenLevels.
    /// </summary>
    private void AddNewShop(int level)
    {
        List<ItemData> array = GetListByType(E_Type.Shop);

        for (int i = 0; i < Settings.shopsOpenLevels.Length; ++i)
        {
            if (level == Settings.shopsOpenLevels[i])
                array.Add(new ItemData(i, level));
        }
    }

    /// <summary>
    /// Only visible buffs of the player's sex whose level matches become new.
    /// </summary>
    private void AddNewBuffs(int level)
    {
        List<ItemData> array = GetListByType(E_Type.Buff);

        var buffs = Shop.Instance.GetConsumableByType(Item.E_ItemType.EIT_BUFFS);

        for (int i = 0; i < buffs.Count; ++i)
        {
            if (buffs[i].level == level && buffs[i].sex == Singleton<User>.instance.playerData.sex && buffs[i].visible)
                array.Add(new ItemData(buffs[i].id, level));
        }
    }

    /// <summary>
    /// Jobs match on level alone, with no sex filter.
    /// </summary>
    private void AddNewWork(int level)
    {
        List<ItemData> array = GetListByType(E_Type.Work);
        List<Office.job_t> jobs = Singleton<Office>.instance.GetJobs();
        foreach (var job in jobs)
        {
            if (job.level == level)
                array.Add(new ItemData(job.id, level));
        }
    }

    private void AddEnergeticSlot(int level)
    {
        List<ItemData> array = GetListByType(E_Type.Energetic);

        List<Consumable> energetics = Shop.Instance.GetConsumableByType(Item.E_ItemType.EIT_ENERGETICS);

        // Only the first two energetics in the shop's list are considered; later ones are never
        // marked new, whatever their level.
        for (int i = 0; i < energetics.Count && i < 2; ++i)
        {
            if (energetics[i].level == level && energetics[i].sex == Singleton<User>.instance.playerData.sex && energetics[i].visible)
                array.Add(new ItemData(energetics[i].id, level));
        }
    }

    /// <summary>
    /// Fetches the clothes for the level once and sorts each non-golden item of the player's sex
    /// into its category. Animals go to Pets, and every type not named in the switch falls to Hats.
    /// </summary>
    private void AddNewClothes(int level)
    {
        List<Item> clothes = Shop.Instance.GetClothesByLevel(level);
        List<ItemData> lbClothes = GetListByType(E_Type.LbClothes);
        List<ItemData> ubClothes = GetListByType(E_Type.UbClothes);
        List<ItemData> fullClothes = GetListByType(E_Type.FullClothes);
        List<ItemData> shoes = GetListByType(E_Type.Shoes);
        List<ItemData> hats = GetListByType(E_Type.Hats);
        List<ItemData> pets = GetListByType(E_Type.Pets);
        foreach (Item item in clothes)
        {
            if (item.sex == Singleton<User>.instance.playerData.sex && !item.isGolden())
            {
                ItemData it = new ItemData(item.id, level);
                switch (item.type)
                {
                    case Item.E_ItemType.EIT_LB_CLOTHES:
                        lbClothes.Add(it);
                        break;

                    case Item.E_ItemType.EIT_UB_CLOTHES:
                        ubClothes.Add(it);
                        break;

                    case Item.E_ItemType.EIT_FULL_CLOTHES:
                        fullClothes.Add(it);
                        break;

                    case Item.E_ItemType.EIT_SHOES:
                        shoes.Add(it);
                        break;

                    case Item.E_ItemType.EIT_ANIMALS:
                        pets.Add(it);
                        break;

                    default:
                        hats.Add(it);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Works like AddNewClothes but for body features. An organ whose type is none of the seven
    /// listed is skipped, since the switch has no default.
    /// </summary>
    private void AddNewOrgans(int level)
    {
        List<Item> organs = Shop.Instance.GetOrgansByLevel(level);

        List<ItemData> eyes = GetListByType(E_Type.Eyes);
        List<ItemData> hair = GetListByType(E_Type.Hair);
        List<ItemData> nose = GetListByType(E_Type.Nose);
        List<ItemData> mouth = GetListByType(E_Type.Mouth);
        List<ItemData> skinColor = GetListByType(E_Type.SkinColor);
        List<ItemData> specialFeatures = GetListByType(E_Type.SpecialFeatures);
        List<ItemData> brows = GetListByType(E_Type.Brows);

        for (int t = 0; t < organs.Count; ++t)
        {

            if (organs[t].sex == Singleton<User>.instance.playerData.sex && !organs[t].isGolden())
            {
                ItemData item = new ItemData(organs[t].id, level);
                switch (organs[t].type)
                {
                    case Item.E_ItemType.EIT_EYES:
                        eyes.Add(item);
                        break;

                    case Item.E_ItemType.EIT_HAIR:
                        hair.Add(item);
                        break;

                    case Item.E_ItemType.EIT_NOSE:
                        nose.Add(item);
                        break;

                    case Item.E_ItemType.EIT_MOUTH:
                        mouth.Add(item);
                        break;

                    case Item.E_ItemType.EIT_SKIN_COLOR:
                        skinColor.Add(item);
                        break;

                    case Item.E_ItemType.EIT_SPECIAL_FEATURES:
                        specialFeatures.Add(item);
                        break;

                    case Item.E_ItemType.EIT_BROWS:
                        brows.Add(item);
                        break;

                }
            }
        }
    }

    private void AddNewFurniture(int level)
    {
        List<Item> furniture = Shop.Instance.GetHouseItemsByLevel(level);
        List<ItemData> array = GetListByType(E_Type.Furniture);

        foreach (var item in furniture)
        {
            // When the player's sex flag is false, every item of the level is added. When it is
            // true, only items whose sex flag is also true are added.
            if (!Singleton<User>.instance.playerData.sex || item.sex == Singleton<User>.instance.playerData.sex)
                array.Add(new ItemData(item.id, level));
        }

    }

    private void AddNewRooms(int level)
    {
        List<ItemData> array = GetListByType(E_Type.Room);

        // Walks every room type by name and parses it back to its enum value, which becomes the
        // entry id. A room is added when its unlock level equals the given level.
        string[] names = System.Enum.GetNames(typeof(PlayerRoom.E_RoomTypes));

        for (int i = 0; i < names.Length; i++)
        {
            PlayerRoom.E_RoomTypes roomType = (PlayerRoom.E_RoomTypes)System.Enum.Parse(typeof(PlayerRoom.E_RoomTypes), names[i]);
            if (Singleton<User>.instance.playerData.playerHouse.GetRoomInfo(roomType).unlockLevel == level)
                array.Add(new ItemData((int)roomType, level));
        }
    }

    private void RemoveNewOrgans(E_Type type, List<Item> newOrgans)
    {
        foreach (var item in newOrgans)
        {
            RemoveNewItem(type, item.id);
        }
    }

    /// <summary>
    /// Removes only the first entry with the id and raises OnNewItemsViewed once; nothing is raised
    /// if the category or the id is absent.
    /// </summary>
    private void RemoveNewItem(E_Type type, int id)
    {
        List<ItemData> array;
        if (mItems.TryGetValue(type, out array))
        {
            for (int i = 0; i < array.Count; ++i)
            {
                if (array[i].id == id)
                {
                    array.Remove(array[i]);
                    SaveCalls.Call(OnNewItemsViewed);
                    return;
                }
            }
        }
    }
}
