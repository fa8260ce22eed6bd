using System.Collections.Generic;
using UnityEngine;

namespace DropItems.House
{
	/// <summary>
	/// Puts the drop items lying in the visited player's house on their spots. A tap picks one up:
	/// the server is told, the item leaves the data and the found-raw window shows it.
	/// </summary>
	public class DIHouseSceneController : MonoBehaviour
	{
		public Transform[] spots;
		public GameObject dropPrefab;

		DIRealServerData mData;
		int mVisitedSystemId;
		List<GameObject> mShown = new List<GameObject>();

		public void Init(DIRealServerData data)
		{
			mData = data;
			mData.OnHouseItemsUpdated += UpdateView;
		}

		void OnDestroy()
		{
			if (mData != null)
			{
				mData.OnHouseItemsUpdated -= UpdateView;
			}
		}

		public void OnFriendVisiting(int systemId)
		{
			mVisitedSystemId = systemId;
			UpdateView();
		}

		/// <summary>
		/// The drop items of the visited house, in server order.
		/// </summary>
		public List<DIItemData> GetVisibleItems()
		{
			List<DIItemData> result = new List<DIItemData>();
			if (mData == null)
			{
				return result;
			}
			foreach (DIItemData item in mData.houseItems)
			{
				if (item.playerSysID == mVisitedSystemId)
				{
					result.Add(item);
				}
			}
			return result;
		}

		void UpdateView()
		{
			foreach (GameObject go in mShown)
			{
				Destroy(go);
			}
			mShown.Clear();

			if (dropPrefab == null || spots == null)
			{
				return;
			}

			List<DIItemData> items = GetVisibleItems();
			for (int i = 0; i < items.Count && i < spots.Length; i++)
			{
				GameObject drop = GameObjectUtils.AddChild(spots[i].gameObject, dropPrefab, true, false);
				DIItemData item = items[i];
				UIButton button = drop.GetComponent<UIButton>();
				if (button != null)
				{
					EventDelegate.Add(button.onClick, () => PickUp(item));
				}
				mShown.Add(drop);
			}
		}

		public void PickUp(DIItemData item)
		{
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveHomeDropItem, null, item.dropID);
			mData.RemoveHouseItem(item.dropID);

			Item found = Shop.Instance.GetItemById(item.itemID);
			if (found != null)
			{
				winSystem.WinHelper.ShowRawFoundWindow(found);
			}
		}
	}
}
