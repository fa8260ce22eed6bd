/*
 * Holds the result of a try-on server response, mostly as differences from the player's current
 * state. Skills are the new value minus the player's total skill, energy is the new max energy
 * minus the current one, and profit bonus is the new value minus 100. Costs and the color, style
 * and set buff tables are stored alongside. Parse replaces the item id list, gives each newly
 * appearing id the next history number, and then raises OnUpdate.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

using ItemsTrySystem;
using UnityEngine;

namespace ItemsTrySystem
{
	public class TryedItems
	{
		public int[] 	tryedItemsIds = new int[]{};
		public int[] 	tryedSkills = new int[User.CLOTH_STATS_COUNT];
		public int 		tryedEnergy;
		public int 		tryedProfitBonus;
		public int 		tryedCostSilver;
		public int 		tryedCostGold;

		public Dictionary<int, int> colorBuffs = new Dictionary<int, int>();
		public Dictionary<int, int> styleBuffs = new Dictionary<int, int>();
		public Dictionary<int, List<User.setBuff_t>> setBuffs = new Dictionary<int, List<User.setBuff_t>>();

		private Dictionary<int, int> history = new Dictionary<int, int>();
		private int historyCounter;
		public Action OnUpdate;


		/// <summary>
		/// Zeroes the first matching slot instead of shrinking the array, so the length stays the
		/// same. Returns false if the id is absent.
		/// </summary>
		public bool Erase(int a_id)
		{
			for( int i=0; i<this.tryedItemsIds.Length; ++i )
			{
				if( this.tryedItemsIds[i] == a_id )
				{
					this.tryedItemsIds[i] = 0;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Clear of tryed items.
		/// </summary>
		public void Clear()
		{
			this.tryedItemsIds = new int[]{};
			this.tryedSkills   = new int[User.CLOTH_STATS_COUNT];
			this.tryedEnergy   = 0;
			this.tryedProfitBonus = 0;
			this.tryedCostSilver = 0;
			this.tryedCostGold = 0;
			this.colorBuffs = new Dictionary<int, int>();
			this.styleBuffs = new Dictionary<int, int>();
			this.setBuffs = new Dictionary<int, List<User.setBuff_t>>();
			this.historyCounter = 0;
		}

		public void Parse(JSONNode json)
		{
			int[] oldItemsIds = this.tryedItemsIds;
			int[] newItemsIds = JsonUtils.ToIntArray(json["new_appearance"]);
			// Ids are numbered only when a previous list exists. For example, old {5,7} and new
			// {5,9} increments the counter and stores it for 9 alone.
			if (oldItemsIds.Length != 0)
			{
				for (int i = 0; i != newItemsIds.Length; i++)
				{
					bool isNewItem = true;
					for (int j = 0; j != oldItemsIds.Length; j++)
					{
						if (newItemsIds[i] == oldItemsIds[j])
						{
							isNewItem = false;
							break;
						}
					}

					if (isNewItem)
					{
						++this.historyCounter;
						this.history[newItemsIds[i]] = this.historyCounter;
					}
				}
			}

			this.tryedItemsIds  = newItemsIds;

			this.tryedSkills    = JsonUtils.ToIntArray(json["new_skills"]);
			// For example, a new skill of 12 with a total of 10 stores 2.
			for( int i=0; i<User.CLOTH_STATS_COUNT; ++i )
			{
				var   skill = Singleton<User>.instance.playerData.GetTotalSkill(i);
				this.tryedSkills[i] -= skill;
			}

			this.tryedEnergy    = json["new_maxEnergy"].AsInt - Singleton<User>.instance.maxEnergy;
			// For example, a value of 115 stores 15.
			this.tryedProfitBonus = json["new_profitBonus"].AsInt - 100;
			this.tryedCostSilver = json["ingame_cost"].AsInt;
			this.tryedCostGold = json["outgame_cost"].AsInt;

			this.parseTryedClothBonuses(json);

			SaveCalls.Call(OnUpdate);
		}

		/// <summary>
		/// Returns 0 for ids never numbered. A higher value marks an id that appeared more
		/// recently.
		/// </summary>
		public int GetHistoryForItem(int id)
		{
			int result;
			if (history.TryGetValue(id, out result))
			{
				return result;
			}
			else
			{
				return 0;
			}
			
		}

		/// <summary>
		/// Each table is refilled only when its key is present. Otherwise it keeps its previous
		/// contents.
		/// </summary>
		private void parseTryedClothBonuses(JSONNode json)
		{
			if (JsonUtils.HasKey(json, "new_styleColors"))
				UserParseHelper.parseIntDictionaryData(colorBuffs, json["new_styleColors"].AsObject);

			if (JsonUtils.HasKey(json, "new_styleStyle"))
				UserParseHelper.parseIntDictionaryData(styleBuffs, json["new_styleStyle"].AsObject);

			if (JsonUtils.HasKey(json, "new_setBonuses"))
				UserParseHelper.parseSetDictionaryData(setBuffs, json["new_setBonuses"].AsObject);
		}
	}
}
