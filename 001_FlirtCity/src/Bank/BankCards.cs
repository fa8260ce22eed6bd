using System;
using System.Collections.Generic;
using SimpleJSON;

namespace Bank
{
	/// <summary>
	/// The bank's cards from the server, grouped by category ({"gold": [card, ...], ...}); store
	/// prices are laid over them once the store answers.
	/// </summary>
	public static class BankCards
	{
		static readonly List<BankCard> sCards = new List<BankCard>();

		public static event Action OnServerDataUpdated;

		public static bool inited { get; private set; }

		/// <summary>
		/// Replaces all cards. Unknown category names are skipped.
		/// </summary>
		public static void Parse(JSONNode json)
		{
			sCards.Clear();

			JSONClass categories = json.AsObject;
			if (categories != null)
			{
				foreach (KeyValuePair<string, JSONNode> pair in categories)
				{
					BankCardsCategory.ECategory category;
					if (!StringUtils.TryParseEnum(pair.Key, out category))
						continue;

					UserResource.EType resourceType = BankCardsCategory.GetResourceType(category);
					for (int i = 0; i < pair.Value.Count; i++)
					{
						BankCard card = new BankCard(resourceType, category);
						card.Parse(pair.Value[i]);
						sCards.Add(card);
					}
				}
			}

			inited = true;
			SaveCalls.Call(OnServerDataUpdated);
		}

		public static BankCard GetCard(string id)
		{
			for (int i = 0; i < sCards.Count; i++)
			{
				if (sCards[i].id == id)
					return sCards[i];
			}
			return null;
		}

		public static List<BankCard> GetCards(BankCardsCategory.ECategory category)
		{
			List<BankCard> result = new List<BankCard>();
			for (int i = 0; i < sCards.Count; i++)
			{
				if (sCards[i].category == category)
					result.Add(sCards[i]);
			}
			return result;
		}

		/// <summary>
		/// Ids of the cards paid with real money, the ones the store prices.
		/// </summary>
		public static string[] GetStoreIds()
		{
			List<string> ids = new List<string>();
			for (int i = 0; i < sCards.Count; i++)
			{
				if (sCards[i].isRealMoney && !ids.Contains(sCards[i].id))
					ids.Add(sCards[i].id);
			}
			return ids.ToArray();
		}

		public static void UpdatePriceFromStore(SStoreInfo[] infos)
		{
			for (int i = 0; i < infos.Length; i++)
			{
				for (int j = 0; j < sCards.Count; j++)
				{
					if (sCards[j].id == infos[i].id)
						sCards[j].UpdateRealPrice(infos[i]);
				}
			}
		}

		public static void Clear()
		{
			sCards.Clear();
			inited = false;
		}
	}
}
