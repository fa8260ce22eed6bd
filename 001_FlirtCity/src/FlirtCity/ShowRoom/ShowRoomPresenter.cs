using System;
using System.Collections.Generic;

namespace FlirtCity.ShowRoom
{
	/// <summary>
	/// The show room: the clothes sets of the player's sex, which of them is opened, and the
	/// server's try-on data of the sets (asked for on creation; OnUpdate follows the answer).
	/// </summary>
	public class ShowRoomPresenter : IGetRequestAnswer
	{
		/// <summary>
		/// A set's items; unlockLevel is -1 for a set open to the player, else the level that
		/// opens it.
		/// </summary>
		public struct ItemsToShowStruct
		{
			public List<Item> items;
			public int unlockLevel;
		}

		public event Action OnActiveSetIdChange;
		public event Action OnUpdate;

		public IShopPresenter shopPresenter { get; private set; }
		public int activeSetId { get; private set; }

		public ShowRoomPresenter(IShopPresenter shopPresenter)
		{
			this.shopPresenter = shopPresenter;
			activeSetId = -1;
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.setsTry, this);
		}

		/// <summary>
		/// Set id to its items, for the cloth of the player's sex that belongs to a set. A set
		/// opens at the lowest level among its items.
		/// </summary>
		public Dictionary<int, ItemsToShowStruct> GetItemsToShow()
		{
			Dictionary<int, ItemsToShowStruct> result = new Dictionary<int, ItemsToShowStruct>();
			Player player = Singleton<User>.instance.playerData;

			foreach (Item item in Shop.Instance.IterateAllCloth())
			{
				if (item.setId <= 0 || item.sex != player.sex)
					continue;

				ItemsToShowStruct set;
				if (!result.TryGetValue(item.setId, out set))
				{
					set.items = new List<Item>();
					set.unlockLevel = int.MaxValue;
				}
				set.items.Add(item);
				set.unlockLevel = Math.Min(set.unlockLevel, item.level);
				result[item.setId] = set;
			}

			List<int> ids = new List<int>(result.Keys);
			for (int i = 0; i < ids.Count; i++)
			{
				ItemsToShowStruct set = result[ids[i]];
				if (set.unlockLevel <= player.level)
					set.unlockLevel = -1;
				result[ids[i]] = set;
			}
			return result;
		}

		/// <summary>
		/// -1 closes the opened set.
		/// </summary>
		public void SetActiveSet(int setId)
		{
			if (activeSetId == setId)
				return;
			activeSetId = setId;
			SaveCalls.Call(OnActiveSetIdChange);
		}

		public void Update()
		{
			SaveCalls.Call(OnUpdate);
		}

		bool IGetRequestAnswer.isDestroyable
		{
			get { return true; }
		}

		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			if (errorCode == 0)
				Update();
		}
	}
}
