using System.Collections.Generic;

/// <summary>
/// One room of a player's house: its type and the furniture slots it holds, in the order the
/// house shop walks through them.
/// </summary>
public class PlayerRoom
{
	public enum E_RoomTypes
	{
		Undefined = 0,
		Hall,
		Kitchen
	}

	public enum E_RoomSlots
	{
		Undefined = 0,
		WallHall,
		FloorHall,
		Window,
		Sofa,
		Chair,
		Carpet,
		Computer,
		Stereo,
		TV,
		HallPoster,
		HallDecor,
		WallKitchen,
		FloorKitchen,
		CoffeMaker,
		Microwave,
		Kettle,
		BeverageSection,
		WashingMachine,
		Oven,
		IceMachine,
		Blender,
		IceCreamMachine
	}

	static readonly Dictionary<E_RoomTypes, E_RoomSlots[]> sRoomSlots = new Dictionary<E_RoomTypes, E_RoomSlots[]>
	{
		{ E_RoomTypes.Hall, new E_RoomSlots[] {
			E_RoomSlots.WallHall, E_RoomSlots.FloorHall, E_RoomSlots.Window, E_RoomSlots.Sofa, E_RoomSlots.Chair,
			E_RoomSlots.Carpet, E_RoomSlots.Computer, E_RoomSlots.Stereo, E_RoomSlots.TV, E_RoomSlots.HallPoster,
			E_RoomSlots.HallDecor } },
		{ E_RoomTypes.Kitchen, new E_RoomSlots[] {
			E_RoomSlots.WallKitchen, E_RoomSlots.FloorKitchen, E_RoomSlots.CoffeMaker, E_RoomSlots.Microwave,
			E_RoomSlots.Kettle, E_RoomSlots.BeverageSection, E_RoomSlots.WashingMachine, E_RoomSlots.Oven,
			E_RoomSlots.IceMachine, E_RoomSlots.Blender, E_RoomSlots.IceCreamMachine } },
		{ E_RoomTypes.Undefined, new E_RoomSlots[0] }
	};

	public E_RoomTypes type { get; private set; }

	public PlayerRoom(E_RoomTypes type)
	{
		this.type = type;
	}

	/// <summary>
	/// The next (or previous) slot of this room, wrapping round at the ends. A slot that is not in
	/// the room gives the first slot; a room without slots gives Undefined.
	/// </summary>
	public E_RoomSlots GetNeighborSlot(E_RoomSlots slot, bool next)
	{
		E_RoomSlots[] all = sRoomSlots[type];
		if (all.Length == 0)
		{
			return E_RoomSlots.Undefined;
		}

		int index = System.Array.IndexOf(all, slot);
		if (index < 0)
		{
			return all[0];
		}

		index = (index + (next ? 1 : -1) + all.Length) % all.Length;
		return all[index];
	}
}
