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
	/// A device at rest opens the craft window, a finished one gives its product, a running one
	/// offers the speed-up.
	/// </summary>
	public void OnDeviceClick(Furniture device)
	{
		switch (GetState(device.id))
		{
			case CraftingObject.FurnitureState.Idle:
				winSystem.WinHelper.ShowCraft(device, CraftingSystem.GetCraftType(device), GetResources(device), this);
				break;
			case CraftingObject.FurnitureState.InProgress:
				SpeedUp(device);
				break;
			case CraftingObject.FurnitureState.Finished:
				Receive(device);
				break;
		}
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
