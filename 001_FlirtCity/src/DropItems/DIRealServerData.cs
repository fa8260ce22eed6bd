using System;
using System.Collections.Generic;
using SimpleJSON;

namespace DropItems
{
	/// <summary>
	/// Drop items the server reported: those lying in houses (from the events of an answer) and
	/// those won in the last show. Each list raises its event when it changes.
	/// </summary>
	public class DIRealServerData
	{
		private const string KEY_CATEGORY = "category";

		public List<DIItemData> houseItems = new List<DIItemData>();
		public List<DIItemData> showItems = new List<DIItemData>();

		public event Action OnHouseItemsUpdated;
		public event Action OnShowItemsUpdated;

		/// <summary>
		/// Events whose data carries a drop id and is not of the show category are house drop items;
		/// they replace the known ones.
		/// </summary>
		public void ParseHouseEvents(JSONArray events)
		{
			if (events == null)
				return;

			List<DIItemData> items = new List<DIItemData>();
			for (int i = 0; i < events.Count; i++)
			{
				JSONNode data = events[i]["data"];
				if (!JsonUtils.HasKey(data, DIJsonKeys.KEY_DROP_ID))
					continue;
				if (data[KEY_CATEGORY].Value == DIJsonKeys.CATEGORY_SHOW)
					continue;
				items.Add(ParseItem(data));
			}

			if (items.Count == 0 && houseItems.Count == 0)
				return;

			houseItems = items;
			SaveCalls.Call(OnHouseItemsUpdated);
		}

		public void ParseShowItems(JSONArray items)
		{
			showItems = new List<DIItemData>();
			if (items != null)
			{
				for (int i = 0; i < items.Count; i++)
					showItems.Add(ParseItem(items[i]));
			}
			SaveCalls.Call(OnShowItemsUpdated);
		}

		public void RemoveHouseItem(int dropID)
		{
			int removed = houseItems.RemoveAll(item => item.dropID == dropID);
			if (removed > 0)
				SaveCalls.Call(OnHouseItemsUpdated);
		}

		private static DIItemData ParseItem(JSONNode json)
		{
			DIItemData item = new DIItemData();
			item.dropID = json[DIJsonKeys.KEY_DROP_ID].AsInt;
			item.itemID = json[DIJsonKeys.KEY_ITEM_ID].AsInt;
			item.playerSysID = json[DIJsonKeys.KEY_PLAYER_SYSTEM_ID].AsInt;
			return item;
		}

		public void Reset()
		{
			houseItems = new List<DIItemData>();
			showItems = new List<DIItemData>();
			OnHouseItemsUpdated = null;
			OnShowItemsUpdated = null;
		}
	}
}
