using System.Collections.Generic;

/// <summary>
/// The rooms of the house shown in the house scene, one PlayerRoom per type, made on first use.
/// </summary>
public class PlayerHouseInfo
{
	Dictionary<PlayerRoom.E_RoomTypes, PlayerRoom> mRooms = new Dictionary<PlayerRoom.E_RoomTypes, PlayerRoom>();

	public PlayerRoom GetRoom(PlayerRoom.E_RoomTypes type)
	{
		PlayerRoom room;
		if (!mRooms.TryGetValue(type, out room))
		{
			room = new PlayerRoom(type);
			mRooms.Add(type, room);
		}
		return room;
	}
}
