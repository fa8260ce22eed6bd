using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The user's inbox: messages from friends (the "Inbox" events) and the help the user gave friends
/// today (the "FriendHelp" events).
/// </summary>
public class Inbox : Singleton<Inbox>, IDataContainer, IInboxData
{
	/// <summary>
	/// Who the user helped today and with which skill; a friend can be helped once a day, with the
	/// skill the friend wishes for.
	/// </summary>
	public class FriendsHelp
	{
		private Dictionary<int, int> mHelped = new Dictionary<int, int>();

		public void Clear()
		{
			mHelped.Clear();
		}

		public void SetHelped(int systemId, int skill)
		{
			mHelped[systemId] = skill;
		}

		/// <summary>
		/// The skill the friend was helped with today, or -1.
		/// </summary>
		public int GetHelpSkill(int systemId)
		{
			int skill;
			return mHelped.TryGetValue(systemId, out skill) ? skill : -1;
		}

		public bool CanHelp(int systemId, int skill)
		{
			if (mHelped.ContainsKey(systemId))
			{
				return false;
			}
			Player friend = FindFriend(systemId);
			return friend != null && friend.wish == skill;
		}

		/// <summary>
		/// The first friend who may still be helped today, or null.
		/// </summary>
		public Player FindFriendForHelp()
		{
			foreach (Player friend in Singleton<User>.instance.friends)
			{
				if (CanHelp(friend.systemId, friend.wish))
				{
					return friend;
				}
			}
			return null;
		}

		static Player FindFriend(int systemId)
		{
			foreach (Player friend in Singleton<User>.instance.friends)
			{
				if (friend.systemId == systemId)
				{
					return friend;
				}
			}
			return null;
		}
	}

	public class Item
	{
		public int id;
		public int senderSystemId;
		public string type;
		public string text;
	}

	public readonly FriendsHelp friendsHelp = new FriendsHelp();
	private List<Item> mItems = new List<Item>();

	public event System.Action OnChange;

	public int GetItemsCount()
	{
		return mItems.Count;
	}

	public Item GetItem(int index)
	{
		return mItems[index];
	}

	/// <summary>
	/// Every user reply's events rebuild the inbox: "Inbox" { "id", "sender", "type", "text" } and
	/// "FriendHelp" { "systemId", "skill" }.
	/// </summary>
	public void ParseEvents(JSONArray events)
	{
		mItems.Clear();
		friendsHelp.Clear();

		for (int i = 0; i < events.Count; i++)
		{
			JSONNode data = events[i]["data"];
			switch (events[i]["class"].Value)
			{
				case "Inbox":
					Item item = new Item();
					item.id = data["id"].AsInt;
					item.senderSystemId = data["sender"].AsInt;
					item.type = data["type"].Value;
					item.text = data["text"].Value;
					mItems.Add(item);
					break;
				case "FriendHelp":
					friendsHelp.SetHelped(data["systemId"].AsInt, data["skill"].AsInt);
					break;
			}
		}

		SaveCalls.Call(OnChange);
	}

	public void Reset()
	{
		mItems.Clear();
		friendsHelp.Clear();
		SaveCalls.Call(OnChange);
	}
}
