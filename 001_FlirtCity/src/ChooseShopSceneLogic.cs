using System;
using UnityEngine;

/// <summary>
/// The street of shops: each door opens at a player level; the camera scrolls to a door by its
/// drag object.
/// </summary>
public class ChooseShopSceneLogic : MonoBehaviour
{
	[Serializable]
	public class Door
	{
		public Transform dragCameraObj;
		public Collider doorCollider;
		public int unlockLevel;
	}

	public Door[] Doors;

	/// <summary>
	/// The scene's door button: door i (its index in Settings.shopsInfo and shopsOpenLevels) leads
	/// into the cloth shop when its shop is open, else offers the closed shop for its price.
	/// </summary>
	public void OnDoorClick(int index)
	{
#pragma warning disable 618
		if (Singleton<User>.instance.IsShopOpened(index))
#pragma warning restore 618
		{
			Singleton<SceneTeleporter>.instance.GoByShortcut("shop");
		}
		else
		{
			winSystem.WinHelper.OpenUnlockShopWindow(index);
		}
	}

	/// <summary>
	/// The door opened last at the user's level (the highest unlock level reached): its collider's
	/// object for a tap, else its camera drag object. Null when no door is open.
	/// </summary>
	public GameObject GetLastOpenedDoor(bool needColliderObject)
	{
		int level = Singleton<User>.instance.playerData.level;
		Door last = null;
		foreach (Door door in Doors)
		{
			if (door.unlockLevel <= level && (last == null || door.unlockLevel >= last.unlockLevel))
			{
				last = door;
			}
		}

		if (last == null)
		{
			return null;
		}
		return needColliderObject && last.doorCollider != null ? last.doorCollider.gameObject : last.dragCameraObj.gameObject;
	}
}
