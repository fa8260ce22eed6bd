using System.Collections.Generic;

/// <summary>
/// What the house's craft buttons and craft window do with a device: read its craft state, start
/// a craft, speed it up and take the product. The server replies with the user and its events.
/// </summary>
public class CraftPresenter
{
	CraftingSystem craft
	{
		get { return Singleton<User>.instance.craft; }
	}

	public CraftingObject.FurnitureState GetState(int furnitureId)
	{
		return craft.GetState(furnitureId);
	}

	public int GetTimeLeft(int furnitureId)
	{
		CraftingObject c = craft.GetCraft(furnitureId);
		return c == null ? 0 : (int)System.Math.Ceiling(c.timeLeft);
	}

	/// <summary>
	/// The raws a device needs for one craft, with the shop item of each.
	/// </summary>
	public Furniture.ResourceInfo_t[] GetResources(Furniture device)
	{
		List<Furniture.ResourceInfo_t> result = new List<Furniture.ResourceInfo_t>();
		foreach (var pair in device.resoursesToCraft)
		{
			result.Add(new Furniture.ResourceInfo_t(Shop.Instance.GetItemById(pair.Key), pair.Value));
		}
		return result.ToArray();
	}

	/// <summary>
	/// A finished device gives its product; otherwise the craft window opens (start at rest,
	/// speed-up while crafting).
	/// </summary>
	public void OnDeviceClick(Furniture device)
	{
		if (GetState(device.id) == CraftingObject.FurnitureState.Finished)
		{
			Receive(device);
			return;
		}
		winSystem.WinHelper.ShowCraft(device, CraftingSystem.GetCraftType(device), GetResources(device), this);
	}

	public void StartCraft(Furniture device)
	{
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.craftStart, null, device.id);
	}

	public void SpeedUp(Furniture device)
	{
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.craftSpeedUp, null, device.id);
	}

	public void Receive(Furniture device)
	{
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveCraft, null, device.id);
	}
}
