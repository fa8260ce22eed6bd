/*
 * Keeps the tops list and loads their rank tables through RequestBehaviour. The constructor
 * registers one handler for the list and one for each table kind. The list reply rebuilds allData,
 * with one TLCategoryPair per valid entry and this manager as each pair's loader. LoadCategory
 * queues a waiting table under its request kind and sends the request; the handler for that kind
 * takes the oldest waiting entry, fills its table and calls its callback. Reset empties the tops
 * and every queue.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Game
{
	/// <summary>
	/// The tops from the server: the list ("topsList") and, on demand, their rank tables
	/// ("topsRankTableCurrent", "topsRankTableFriends", "topsRankTablePrevious"). Replies of one
	/// table kind are matched to the waiting tables in request order.
	/// </summary>
	public class TGDataManager : Singleton<TGDataManager>, IDataContainer, ITLCategoryLoader
	{
		/// <summary>
		/// A waiting table load; its onComplete may be set to null while the entry stays queued.
		/// </summary>
		private class Load
		{
			public TLCategory category;
			public Action<TLCategory> onComplete;
		}

		public TLAllData allData { get; private set; }

		/// <summary>
		/// One first-in first-out queue per table kind, created in the constructor for the three
		/// rank-table requests only.
		/// </summary>
		private Dictionary<RequestBehaviour.Requests, Queue<Load>> mLoads = new Dictionary<RequestBehaviour.Requests, Queue<Load>>();

		public TGDataManager()
		{
			allData = new TLAllData();

			RequestBehaviour rb = SingletonBehaviour<RequestBehaviour>.instance;
			rb.SetHandler(RequestBehaviour.Requests.topsList, HandleTopsList);
			foreach (RequestBehaviour.Requests req in new RequestBehaviour.Requests[] {
				RequestBehaviour.Requests.topsRankTableCurrent,
				RequestBehaviour.Requests.topsRankTableFriends,
				RequestBehaviour.Requests.topsRankTablePrevious })
			{
				mLoads[req] = new Queue<Load>();
				// A per-iteration copy, so each lambda keeps its own kind.
				RequestBehaviour.Requests kind = req;
				rb.SetHandler(req, json => HandleRankTable(kind, json));
			}

			TGRewardEventManager.Init();
		}

		/// <summary>
		/// { "id", "name", "title", "description", "icon", "ratingIcon", "panelIcon" } and, for a
		/// challenge, "endIn" and "award": { "firstPlace", "winningPlaces", "pool" }. Null without an id.
		/// </summary>
		public static TLCategoryDesc ParseCatDescription(JSONNode json)
		{
			// An entry that fails this id check gives null, and HandleTopsList skips it.
			if (StringUtils.IsEmptyOrZero(json["id"].Value))
			{
				return null;
			}

			TLCategoryDesc desc;
			// The presence of "award" alone picks the challenge type, which is what
			// TLCategoryPair.isChallenge tests.
			if (JsonUtils.HasKey(json, "award"))
			{
				TLChallengeCategoryDesc challenge = new TLChallengeCategoryDesc();
				JSONNode award = json["award"];
				challenge.awardDesc.firstPlace = award["firstPlace"].AsInt;
				challenge.awardDesc.winningPlacesCount = award["winningPlaces"].AsInt;
				challenge.awardDesc.awardPool = award["pool"].AsInt;
				challenge.currentChallengeTime = new Utils.TimeMark(json["endIn"].AsInt);
				desc = challenge;
			}
			else
			{
				desc = new TLCategoryDesc();
			}

			desc.id = json["id"].Value;
			desc.name = json["name"].Value;
			desc.title = json["title"].Value;
			desc.description = json["description"].Value;
			desc.icon = json["icon"].Value;
			desc.ratingIcon = json["ratingIcon"].Value;
			// Without "panelIcon" the name is used, e.g. name "likes" with no panelIcon gives
			// panelIconName "likes".
			desc.panelIconName = JsonUtils.HasKey(json, "panelIcon") ? json["panelIcon"].Value : desc.name;
			return desc;
		}

		private void HandleTopsList(JSONNode json)
		{
			allData.allCategories.Clear();
			JSONNode tops = json["body"];
			for (int i = 0; i < tops.Count; i++)
			{
				TLCategoryDesc desc = ParseCatDescription(tops[i]);
				if (desc != null)
				{
					allData.allCategories.Add(new TLCategoryPair(desc, this));
				}
			}
		}

		public void LoadCategory(TLCategory category, string categoryName, bool isChallenge, bool isFirst, Action<TLCategory> onComplete)
		{
			// The first table is the current one; the second is the previous round for a challenge
			// and the friends' table for a global top. E.g. isFirst false with isChallenge true
			// gives topsRankTablePrevious.
			RequestBehaviour.Requests req = isFirst ? RequestBehaviour.Requests.topsRankTableCurrent
				: (isChallenge ? RequestBehaviour.Requests.topsRankTablePrevious : RequestBehaviour.Requests.topsRankTableFriends);

			Load load = new Load();
			load.category = category;
			load.onComplete = onComplete;
			// Queued before sending, so the entry is already waiting when the reply of this kind
			// arrives.
			mLoads[req].Enqueue(load);

			SingletonBehaviour<RequestBehaviour>.instance.Send(req, null, categoryName);
		}

		/// <summary>
		/// Entries whose callback was removed still count as in progress until their reply dequeues
		/// them.
		/// </summary>
		public bool IsInProgress(TLCategory category)
		{
			foreach (Queue<Load> queue in mLoads.Values)
			{
				foreach (Load load in queue)
				{
					if (load.category == category)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The entry stays queued so later replies of its kind still match their tables in order;
		/// the table itself still receives its players.
		/// </summary>
		public bool RemoveCallbackFor(TLCategory category)
		{
			bool removed = false;
			foreach (Queue<Load> queue in mLoads.Values)
			{
				foreach (Load load in queue)
				{
					if (load.category == category && load.onComplete != null)
					{
						load.onComplete = null;
						removed = true;
					}
				}
			}
			return removed;
		}

		/// <summary>
		/// body: { "players": [ line ], "user": line } with line { "player": player data, "place",
		/// "placeDelta" (optional), "rating", "reward" }.
		/// </summary>
		private void HandleRankTable(RequestBehaviour.Requests kind, JSONNode json)
		{
			Queue<Load> queue = mLoads[kind];
			// A reply with no waiting table is dropped, such as one that arrives after Reset
			// emptied the queues.
			if (queue.Count == 0)
			{
				return;
			}
			Load load = queue.Dequeue();

			JSONNode body = json["body"];
			List<TLPlayer> players = new List<TLPlayer>();
			JSONNode lines = body["players"];
			for (int i = 0; i < lines.Count; i++)
			{
				players.Add(ParsePlayer(lines[i]));
			}
			// The user's own line is optional; without it the table's user is null.
			TLPlayer user = JsonUtils.HasKey(body, "user") ? ParsePlayer(body["user"]) : null;

			load.category.SetPlayers(players, user);
			SaveCalls.Call(load.onComplete, load.category);
		}

		private static TLPlayer ParsePlayer(JSONNode json)
		{
			TLPlayer player = new TLPlayer();
			player.playerData = Player.CreateFromJSON(json["player"]);
			player.place = json["place"].AsInt;
			// placeDelta stays null when the server sends none.
			if (JsonUtils.HasKey(json, "placeDelta"))
			{
				player.placeDelta = json["placeDelta"].AsInt;
			}
			player.ratingValue = json["rating"].AsInt;
			player.rewardValue = json["reward"].AsInt;
			return player;
		}

		public void Reset()
		{
			// Pairs are reset first, which removes their callbacks, and only then are the queues
			// emptied.
			foreach (TLCategoryPair pair in allData.allCategories)
			{
				pair.Reset();
			}
			allData.allCategories.Clear();
			foreach (Queue<Load> queue in mLoads.Values)
			{
				queue.Clear();
			}
			TGRewardEventManager.Reset();
		}
	}
}
