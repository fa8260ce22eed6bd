using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The user's crafts, rebuilt from the "Craft" events of each user reply. An event's data is
/// { "id": device furniture id, "state": "in_progress" | "complete", "endIn": seconds }.
/// </summary>
public class CraftingSystem
{
	Dictionary<int, CraftingObject> mCrafts = new Dictionary<int, CraftingObject>();

	public event System.Action OnUpdate;

	/// <summary>
	/// Registers the craft-complete notifications, which read the crafts of this system.
	/// </summary>
	public CraftingSystem()
	{
		CraftNotification.Init();
	}

	public bool hasCompletedCraft
	{
		get
		{
			foreach (var c in mCrafts.Values)
			{
				if (c.state == CraftingObject.FurnitureState.Finished)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// What a device makes: an item (craft type "item" or unknown) with its id in value, or an
	/// amount of a resource.
	/// </summary>
	public static UserResource GetCraftType(Furniture device)
	{
		UserResource.EType type = UserResource.FindType(device.craftType);
		if (type == UserResource.EType.Undefined || type == UserResource.EType.Item)
		{
			return UserResource.CreateItemResource(device.craftId, 1);
		}
		return UserResource.Create(type, device.craftId);
	}

	public void Parse(JSONNode data)
	{
		int id = data["id"].AsInt;
		Furniture device = Shop.Instance.GetHouseItemById(id);
		UserResource product = device != null ? GetCraftType(device) : new UserResource();
		mCrafts[id] = new CraftingObject(id, product, data["state"].Value == "complete", data["endIn"].AsInt);
		SaveCalls.Call(OnUpdate);
	}

	public CraftingObject GetCraft(int furnitureId)
	{
		CraftingObject craft;
		mCrafts.TryGetValue(furnitureId, out craft);
		return craft;
	}

	public CraftingObject.FurnitureState GetState(int furnitureId)
	{
		CraftingObject craft = GetCraft(furnitureId);
		return craft == null ? CraftingObject.FurnitureState.Idle : craft.state;
	}

	/// <summary>
	/// Crafts still running, soonest first, at most count of them.
	/// </summary>
	public List<CraftingObject> GetCraftForNotif(int count)
	{
		List<CraftingObject> result = new List<CraftingObject>();
		foreach (var c in mCrafts.Values)
		{
			if (c.state == CraftingObject.FurnitureState.InProgress)
			{
				result.Add(c);
			}
		}
		result.Sort((a, b) => a.timeLeft.CompareTo(b.timeLeft));
		if (result.Count > count)
		{
			result.RemoveRange(count, result.Count - count);
		}
		return result;
	}

	public void Reset()
	{
		mCrafts.Clear();
		SaveCalls.Call(OnUpdate);
	}
}
