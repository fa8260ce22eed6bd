/*
 * Builds random outfits as arrays of item ids. Ids from the shop's clothes and organs are grouped
 * by item type for one sex and cached until a different sex is requested. Each call then keeps
 * each type with its given probability and picks one random id of that type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FullViewGenerator : RandomViewGenerator
{
    private Dictionary<Item.E_ItemType, float> _customRandItems;
    private bool _sex;

    private bool _init;

    public int[] GenerateRandomCustomizableViews(
        Dictionary<Item.E_ItemType, float> a_customItemProbs,
        bool a_sex)
    {
        // The cache is rebuilt only on first use or when the sex changes; later probability
        // dictionaries reuse the types of the one that built it.
        if (!_init || _sex != a_sex)
        {
            _sex = a_sex;

            LoadRandomClothes(a_customItemProbs);
            _init = true;
        }

        _customRandItems = a_customItemProbs;

        ShuffleAllItems();

        List<int> idList = new List<int>();

        foreach (var randItem in _customRandItems)
        {
            // Random.value lies in [0,1], so a type with probability 0.3 is kept on about 30% of
            // calls and one with 1 on every call.
            if (randItem.Value < UnityEngine.Random.value)
                continue;

            var itemIds = _randomItemsIds[randItem.Key];

            // Types with no matching items add nothing, so the array can be shorter than the
            // number of types.
            if (itemIds.Count > 0)
            {
                var rId = itemIds[UnityEngine.Random.Range(0, itemIds.Count)];
                idList.Add(rId);
            }
        }

        return idList.ToArray();
    }

    private void LoadRandomClothes(Dictionary<Item.E_ItemType, float> a_customRandItems)
    {
        _randomItemsIds = new Dictionary<Item.E_ItemType, List<int>>();

        foreach (var customType in a_customRandItems)
        {
            _randomItemsIds.Add(customType.Key, new List<int>());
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
        // Items of the other sex are skipped.
        if (a_item.sex != _sex)
            return;

        List<int> ids;

        // Only types listed in the probability dictionary collect ids.
        if (_randomItemsIds.TryGetValue(a_item.type, out ids))
        {
            ids.Add(a_item.id);
        }
    }
}
