using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Which rooms of a player's house are open, and what opening the others takes (from the game
/// parameters). The hall is the starting room and is always open.
/// </summary>
public class PlayerHouse
{
	public struct RoomInfo_t
	{
		public int unlockLevel;
		public UserResource price;
	}

	public event Action OnUpdate;

	// Unlock rules are the same for every house, so they are shared.
	static Dictionary<PlayerRoom.E_RoomTypes, RoomInfo_t> sRoomsInfo = new Dictionary<PlayerRoom.E_RoomTypes, RoomInfo_t>();

	HashSet<PlayerRoom.E_RoomTypes> mUnlocked = new HashSet<PlayerRoom.E_RoomTypes>();
	PlayerRoom.E_RoomTypes mPendingPurchase = PlayerRoom.E_RoomTypes.Undefined;

	public bool isShopAvailable
	{
		get { return Singleton<User>.instance.playerData.level >= Settings.houseShopUnlockLevel; }
	}

	public bool IsUnlocked(PlayerRoom.E_RoomTypes type)
	{
		return type == PlayerRoom.E_RoomTypes.Hall || mUnlocked.Contains(type);
	}

	/// <summary>
	/// A type without parameters gives a default info (level 0, no price).
	/// </summary>
	public RoomInfo_t GetRoomInfo(PlayerRoom.E_RoomTypes type)
	{
		RoomInfo_t info;
		sRoomsInfo.TryGetValue(type, out info);
		return info;
	}

	/// <summary>
	/// "roomsInfo" of the game parameters: { "Kitchen": { "level": 5, "price": { "type": "gold", "value": 10 } }, ... }.
	/// Unknown room names are skipped.
	/// </summary>
	public void ParseRoomUnlockInfo(JSONNode json)
	{
		JSONClass rooms = json as JSONClass;
		if (rooms == null)
		{
			return;
		}

		sRoomsInfo.Clear();
		foreach (KeyValuePair<string, JSONNode> kv in rooms)
		{
			PlayerRoom.E_RoomTypes type;
			if (!StringUtils.TryParseEnum(kv.Key, out type))
			{
				continue;
			}

			RoomInfo_t info = new RoomInfo_t();
			info.unlockLevel = kv.Value["level"].AsInt;
			JSONNode price = kv.Value["price"];
			info.price = UserResource.Create(UserResource.FindType(price["type"].Value), price["value"].AsInt);
			sRoomsInfo[type] = info;
		}
	}

	/// <summary>
	/// "rooms" of the player data: the names of the open rooms, e.g. ["Hall", "Kitchen"].
	/// </summary>
	public void ParseRoomState(JSONNode json)
	{
		mUnlocked.Clear();
		for (int i = 0; i < json.Count; i++)
		{
			PlayerRoom.E_RoomTypes type;
			if (StringUtils.TryParseEnum(json[i].Value, out type))
			{
				mUnlocked.Add(type);
			}
		}

		// A room just bought is new for the user until its unlock animation has played.
		if (mPendingPurchase != PlayerRoom.E_RoomTypes.Undefined && IsUnlocked(mPendingPurchase))
		{
			Singleton<User>.instance.newItemsInfo.AddNewRoom((int)mPendingPurchase, Singleton<User>.instance.playerData.level);
			mPendingPurchase = PlayerRoom.E_RoomTypes.Undefined;
		}

		SaveCalls.Call(OnUpdate);
	}

	/// <summary>
	/// Asks the server to open a room for its price; the reply carries the new room state. False
	/// (nothing sent) when the room is open already or the user lacks the money, which opens the
	/// not-enough-money window.
	/// </summary>
	public bool BuyRoom(PlayerRoom.E_RoomTypes type)
	{
		if (IsUnlocked(type) || type == PlayerRoom.E_RoomTypes.Undefined)
		{
			return false;
		}

		UserResource price = GetRoomInfo(type).price;
		int gold = price.type == UserResource.EType.Gold ? price.delta : 0;
		int silver = price.type == UserResource.EType.Silver ? price.delta : 0;
		RequestFormat request = new RequestFormat(RequestBehaviour.Requests.buyRoom, new object[] { type.ToString() });
		if (!Singleton<User>.instance.CheckMoney(gold, silver, request))
		{
			return false;
		}

		mPendingPurchase = type;
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.buyRoom, null, type.ToString());
		return true;
	}

	public void Reset()
	{
		mUnlocked.Clear();
		mPendingPurchase = PlayerRoom.E_RoomTypes.Undefined;
	}
}
