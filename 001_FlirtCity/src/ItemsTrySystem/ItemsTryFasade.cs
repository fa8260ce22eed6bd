/*
 * Holds the items a player is trying on and the showroom try-on sets, both parsed from server
 * JSON, and answers queries about them. Tried item ids are looked up in the shop as clothes or as
 * organs, buff counts come from the tried items' dictionaries, and set data comes from the
 * showroom sets. Update notices from the tried items are passed on through this class's own
 * OnUpdate, so listeners subscribe here.
 */
using System;
using System.Collections.Generic;
using Core;
using SimpleJSON;

namespace ItemsTrySystem
{
    public class ItemsTryFasade
    {
        public event Action OnUpdate;
        
        private ShowRoomSetsTry showRoomSetsTry;
        public TryedItems tryedItems { get; private set; }
        public ItemsTryFasade()
        {
            tryedItems =new TryedItems();
            tryedItems.OnUpdate += OnUpdateCall;
            
            showRoomSetsTry = new ShowRoomSetsTry();
        }

        public void TryedItemsCallOnUpdate()
        {
            // Invokes the tried items' update delegate, which also reaches OnUpdateCall and so
            // raises this class's OnUpdate.
            SaveCalls.Call(tryedItems.OnUpdate);
        }
        
        public void ClearTriedItems()
        {
            tryedItems.Clear();
            TryedItemsCallOnUpdate();
        }
        
        public void ParseTryedItems(JSONNode json)
        {
            tryedItems.Parse(json);
        }

        /// <summary>
        /// Пытаемся найти все примерочные комплекты
        /// </summary>
        public void ParseTrySets(JSONNode json)
        {
            showRoomSetsTry.Parse(json);
        }
        
        public List<Item> GetTryedClothes()
        {
            var ret =new List<Item>();
            
            for (int i = 0; i < tryedItems.tryedItemsIds.Length; i++)
            {
                // Ids the shop does not return as clothing, such as organs, are skipped, so the
                // result can be shorter than the id list.
                var tmpItem=Shop.Instance.GetClothById(tryedItems.tryedItemsIds[i]);
                if (tmpItem != null)ret.Add(tmpItem);
                
            }
            
            
            return ret;
            
        }
        
        
        /// <summary>
        /// получить оргам тех жто примеряете
        /// </summary>
        public List<Item> GetTryedOrgans()
        {
            
            
            var ret =new List<Item>();
            
            for (int i = 0; i < tryedItems.tryedItemsIds.Length; i++)
            {
                // Same ids as GetTryedClothes, kept here only when the shop returns them as
                // organs.
                var tmpItem=Shop.Instance.GetOrganById(tryedItems.tryedItemsIds[i]);
                if (tmpItem != null)ret.Add(tmpItem);
                
            }
            
            return ret;
        }
        
        public int getTryedColorBuffCount(int colorId)
        {
            // Colours with no tried buff give 0 rather than a missing-key error.
            if (tryedItems.colorBuffs.ContainsKey(colorId))
                return tryedItems.colorBuffs[colorId];
            return 0;
        }

        public int getTryedStyleBuffCount(int styleId)
        {
            if (tryedItems.styleBuffs.ContainsKey(styleId))
                return tryedItems.styleBuffs[styleId];
            return 0;
        }

        public bool isTryedStyleBuffEmpty()
        {
            return tryedItems.styleBuffs.Count == 0;
        }
        
        
        public List<User.setBuff_t> GetTryedItemBuff(int ItemId)
        {
            List<User.setBuff_t> itemBuff;

            // A missing item gets a new empty list that is not stored, so adding to it changes
            // nothing here.
            if (tryedItems.setBuffs.TryGetValue(ItemId, out itemBuff))
                    return itemBuff;
            return new List<User.setBuff_t>();
        }
        
        
        
        /// <summary>
        /// Unlike ClearTriedItems, this also clears the showroom sets and raises no update.
        /// </summary>
        public void Reset()
        {
            tryedItems.Clear();
            showRoomSetsTry.Clear();
        }
        
        
        public TryedItems GetTryedSetData(int setId)
        {
            return showRoomSetsTry.GetTryedSetData(setId);
        }
        
        private void OnUpdateCall()
        {
            SaveCalls.Call(OnUpdate);
        }
    }
}
