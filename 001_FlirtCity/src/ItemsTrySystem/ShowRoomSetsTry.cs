/*
 * Holds per-set try data taken from a server reply. Parse replaces the whole map with one
 * TryedItems per key of the body object, and GetTryedSetData looks up a set by id, returning null
 * when it is absent.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace ItemsTrySystem
{
    public class ShowRoomSetsTry
    {
        private Dictionary<int, TryedItems> mData = new Dictionary<int, TryedItems>();

        public ShowRoomSetsTry()
        {
        }       

        public void Parse(JSONNode data)
        {
            mData.Clear();

            var showroomSetsData = data["body"].AsObject;
            foreach (var itemData in showroomSetsData)
            {                
                var setTry = new TryedItems();
                setTry.Parse(itemData.Value);
                // int.Parse throws on a non-numeric key, and a repeated id overwrites the earlier
                // entry.
                mData[int.Parse(itemData.Key)] = setTry;
            }
        }

        public void Clear()
        {
            mData.Clear();
        }

        public TryedItems GetTryedSetData(int setId)
        {
            TryedItems setData = null;
            mData.TryGetValue(setId, out setData);
            return setData;           
        }
    }
}
