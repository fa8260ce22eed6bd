/*
 * Extends the base item parsing with room-furniture data. After the common JSON fields, it maps
 * the server "type" string to a room slot and reads an optional crafting recipe: craft type and
 * value, a duration in seconds, and per-resource counts. It also overrides the base part factory
 * so every resource part becomes a HouseItemPartInfo that can carry a two-value "offset". The base
 * ParseResources reaches CreatePart and ParseParam through virtual dispatch, so no separate call
 * is needed for furniture parts.
 */
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

[System.Serializable]
public class Furniture : Item
{
	public PlayerRoom.E_RoomSlots slot;
	public string designBonus;
	public string craftType = string.Empty;
	public int craftId;
	public int duration;

	// Used for UI representing
	public float timeToCraftLeft = 0;

	/// <summary>
	/// Pairs an item with an amount.
	/// </summary>
	public struct ResourceInfo_t
	{
		public Item resource;
		public int ammo;

		public ResourceInfo_t(Item resource, int ammo)
		{
			this.resource = resource;
			this.ammo = ammo;
		}
	}

	/// <summary>
	/// Maps a raw item id to how many times that id appears in the "raws" array, so a raws list of
	/// [5, 5, 9] becomes {5: 2, 9: 1}.
	/// </summary>
	public Dictionary<int, int> resoursesToCraft = new Dictionary<int, int>();

	public override void ParseData(SimpleJSON.JSONNode data)
	{
		base.ParseData(data);

		// Cleared first so parsing the same object again starts from zero instead of adding to the
		// old counts.
		resoursesToCraft.Clear();

		slot = ParseSlot(data["type"].Value);
		designBonus = data["designBonus"].Value;

		// Without a "craft" key, craftType, craftId and duration are left as they were, and the
		// recipe stays empty because of the Clear above.
		if (JsonUtils.HasKey(data, "craft"))
		{
			craftType = data["craft"].Value;
			craftId = data["craftVal"].AsInt;
			// The duration arrives in hours and is stored in whole seconds, with the fraction
			// dropped: 1.5 gives 5400 and 0.0003 gives 1.
			duration = (int)(data["duration"].AsFloat * 3600);

			if (JsonUtils.HasKey(data, "raws"))
			{
				int count = data["raws"].Count;
				for (int i = 0; i < count; i++)
				{
					int id = data["raws"][i].AsInt;
					if (resoursesToCraft.ContainsKey(id))
					{
						resoursesToCraft[id]++;
					}
					else
					{
						resoursesToCraft[id] = 1;
					}
				}
			}
		}


	}

	/// <summary>
	/// Wall and floor slots of both the hall and the kitchen count as wall type, and every other
	/// slot does not.
	/// </summary>
	public bool IsWallType()
	{
		bool res = false;

		switch (slot)
		{
			case PlayerRoom.E_RoomSlots.WallHall:
			case PlayerRoom.E_RoomSlots.WallKitchen:
			case PlayerRoom.E_RoomSlots.FloorHall:
			case PlayerRoom.E_RoomSlots.FloorKitchen:
				res = true;
				break;
			default:
				break;
		}

		return res;
	}

	/// <summary>
	/// Unrecognised strings, including "poster2" and "houseplant", give Undefined. Item.ParseType
	/// maps most of these same strings to item categories.
	/// </summary>
	static PlayerRoom.E_RoomSlots ParseSlot(string type)
	{
		switch (type) {
		case "wallpaper":		return PlayerRoom.E_RoomSlots.WallHall;			
		case "kitchen_wall":	return PlayerRoom.E_RoomSlots.WallKitchen;		
		case "floor":			return PlayerRoom.E_RoomSlots.FloorHall;			
		case "kitchen_floor":	return PlayerRoom.E_RoomSlots.FloorKitchen;

		case "sofa":			return PlayerRoom.E_RoomSlots.Sofa;           
		case "chair":			return PlayerRoom.E_RoomSlots.Chair;          
		case "windows":			return PlayerRoom.E_RoomSlots.Window;
		case "carpet":			return PlayerRoom.E_RoomSlots.Carpet;
		
		case "coffe_maker":		return PlayerRoom.E_RoomSlots.CoffeMaker;     
		case "microwave":		return PlayerRoom.E_RoomSlots.Microwave;      
		case "computer":		return PlayerRoom.E_RoomSlots.Computer;       
		case "kettle":			return PlayerRoom.E_RoomSlots.Kettle;         
		case "stereo":			return PlayerRoom.E_RoomSlots.Stereo;         
		case "tv":				return PlayerRoom.E_RoomSlots.TV;             
		
		case "poster":			return PlayerRoom.E_RoomSlots.HallPoster;		
		case "indoor_accss":	return PlayerRoom.E_RoomSlots.HallDecor;		
		
		case "fridge":			return PlayerRoom.E_RoomSlots.BeverageSection;
		case "washer":			return PlayerRoom.E_RoomSlots.WashingMachine;
		case "oven":			return PlayerRoom.E_RoomSlots.Oven;
		case "ice_machine":		return PlayerRoom.E_RoomSlots.IceMachine;
		case "mixer":			return PlayerRoom.E_RoomSlots.Blender;
		case "icecream_machine":	return PlayerRoom.E_RoomSlots.IceCreamMachine;

		case "poster2":			
		case "houseplant":		return PlayerRoom.E_RoomSlots.Undefined;
		default: 				return PlayerRoom.E_RoomSlots.Undefined;
		}
	}

	protected override ItemPartInfo CreatePart(string name)
	{
		var part = new HouseItemPartInfo(name);
		return part;
	}

	/// <summary>
	/// The base handles the common part parameters first, and this override adds only "offset",
	/// which it stores as an [x, y] pair.
	/// </summary>
	protected override void ParseParam(ItemPartInfo parsedPart, ItemResourceData param)
	{
		base.ParseParam(parsedPart, param);

		var housePart = parsedPart as HouseItemPartInfo;

		switch (param.name)
		{
			case "offset":
				// The invariant culture makes "0.5" parse the same on devices whose locale uses a
				// decimal comma.
				housePart.offsetValues = new float[] { float.Parse(param["x"], CultureInfo.InvariantCulture), float.Parse(param["y"], CultureInfo.InvariantCulture) };
				break;
		}

		parsedPart = housePart;
	}
}
