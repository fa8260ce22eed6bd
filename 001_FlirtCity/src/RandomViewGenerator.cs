/*
 * Builds a random appearance as an array of item ids. The constructor fills one pool per weighted
 * item type from shop clothes and organs that are level 1, visible, free and of the player's sex.
 * Each generation shuffles the pools, rolls each type against its weight and picks one id per kept
 * type. Brows and special features are color-matched to a hair item picked earlier in the loop,
 * and Settings.defaultItems is appended at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomViewGenerator
{
    private const int NO_BEARD_ITEM_ID = 1477;

    private const int ORGAN_BLACK_COLOR_ID = 19;
    /// <summary>
    /// Chance of including each item type. A weight of 1 is never beaten by Random.value, so that
    /// type is always picked, while 0.15 keeps special features in about 15 percent of views.
    /// </summary>
    private static readonly Dictionary<Item.E_ItemType, float> s_RandItems = new Dictionary<Item.E_ItemType, float>();
    static RandomViewGenerator()
    {
        s_RandItems.Add(Item.E_ItemType.EIT_EYES, 1f);
        s_RandItems.Add(Item.E_ItemType.EIT_MOUTH, 1f);
        s_RandItems.Add(Item.E_ItemType.EIT_NOSE, 1f);
        s_RandItems.Add(Item.E_ItemType.EIT_HAIR, 1f);
        s_RandItems.Add(Item.E_ItemType.EIT_UB_CLOTHES, 1f);
        s_RandItems.Add(Item.E_ItemType.EIT_LB_CLOTHES, 1f);
        s_RandItems.Add(Item.E_ItemType.EIT_SHOES, 1f);
        s_RandItems.Add(Item.E_ItemType.EIT_SKIN_COLOR, 1f);
        s_RandItems.Add(Item.E_ItemType.EIT_SPECIAL_FEATURES, 0.15f);
        s_RandItems.Add(Item.E_ItemType.EIT_BROWS, 1f);
    }
    private Dictionary<Item.E_ItemType, float> _customRandItems;
    /// <summary>
    /// One id list per type in s_RandItems, filled once in the constructor.
    /// </summary>
    protected Dictionary<Item.E_ItemType, List<int>> _randomItemsIds;


    public RandomViewGenerator()
    {
        LoadRandomClothes();
    }

    public int[] GenerateRandomCustomizableSingleView()
    {
        // Stays -1 until a hair item with at least one color id has been picked; only after that
        // are brows and special features color-matched.
        int hairColorId = -1; //its not correct variable to check, but lets use it
        ShuffleAllItems();

        List<int> items = new List<int>();
        foreach (var item in s_RandItems)
        {
            // A type is skipped when the roll exceeds its weight; a skipped special-features slot
            // still gets the no-beard item if that item is in the pool.
            if (item.Value < Random.value)
            {
                if (item.Key == Item.E_ItemType.EIT_SPECIAL_FEATURES && _randomItemsIds[item.Key].Contains(NO_BEARD_ITEM_ID))
                {
                    items.Add(NO_BEARD_ITEM_ID);
                }
                continue;
            }

            List<int> ids = _randomItemsIds[item.Key];
            // Noses are never added to the pools, so the nose type always ends here.
            if (ids.Count == 0)
                continue;
            if (item.Key == Item.E_ItemType.EIT_SPECIAL_FEATURES || item.Key == Item.E_ItemType.EIT_BROWS)
            {

                var newItem = ids[Random.Range(0, ids.Count)];
                if (hairColorId == -1)
                {
                    items.Add(newItem);
                    continue;
                }

                int newItmId = newItem;
                var currItem = Shop.Instance.GetOrganById(newItem);
                // Scans all organs in the picked item's group. The last one whose first color id
                // equals the hair color wins; failing that, the last black one; failing both, the
                // random pick stays. For example, hair color 7 with group colors [19, 7] selects
                // the second organ.
                var all = Shop.Instance.GetOrgansByGroup(currItem.group);
                int blackIdx = -1;
                bool foundLikeHair = false;
                for (int q = 0; q < all.Count; q++) {
                    if (all[q].colorIds[0] == ORGAN_BLACK_COLOR_ID)
                        blackIdx = q;
                    if (all[q].colorIds[0] == hairColorId) {
                        newItmId = all[q].id;
                        foundLikeHair = true;
                    }
                }
                if(!foundLikeHair && blackIdx != -1){
                    newItmId = all[blackIdx].id;
                }
                items.Add(newItmId);

                continue;
            }

            var id = ids[Random.Range(0, ids.Count)];
            items.Add( id );

            // Records the first color of the picked hair for the brows and special features that
            // follow it.
            if (item.Key == Item.E_ItemType.EIT_HAIR)
            {
                var colorItem = Shop.Instance.GetOrganById(id);
                if (colorItem.colorIds.Length > 0) {
                    hairColorId = colorItem.colorIds[0];
                }
            }
        }
        items.AddRange(Settings.defaultItems);
        return items.ToArray();
    }

    protected void LoadRandomClothes()
    {
        _randomItemsIds = new Dictionary<Item.E_ItemType, List<int>>();
        foreach (var item in s_RandItems)
        {
            _randomItemsIds.Add(item.Key, new List<int>());
        }

        foreach (var item in Shop.Instance.IterateAllCloth())
        {
            TryToAddRandomItem(item);
        }

        foreach (var item in Shop.Instance.IterateAllOrgans())
        {
            TryToAddRandomItem(item);
        }
    }

    private void TryToAddRandomItem(Item a_item)
    {
        // Pool filters: noses are always excluded, and special features are excluded when the
        // item's sex flag is false.
        if (a_item.level != 1) return;
        if (!a_item.visible) return;
        if (a_item.sex != Singleton<User>.instance.playerData.sex) return;
        if (!a_item.isFree) return;
        if (a_item.type == Item.E_ItemType.EIT_NOSE) return;
        if (!a_item.sex && a_item.type == Item.E_ItemType.EIT_SPECIAL_FEATURES) return;

        List<int> ids;
        // Types that are not in s_RandItems have no list and are ignored.
        if (_randomItemsIds.TryGetValue(a_item.type, out ids))
        {
            ids.Add(a_item.id);
        }
    }

    protected void ShuffleAllItems()
    {
        foreach (var key in _randomItemsIds)
        {
            key.Value.Shuffle();
        }
    }
}
