using System;
using System.Collections.Generic;
using UnityEngine;

namespace DropItems.Show
{
	/// <summary>
	/// Items won in the show, laid out in the win window; on close they fly off to the storage and
	/// ItemsCleared follows once the last one arrived (at once when there are none).
	/// </summary>
	public class DIWinWindowController : MonoBehaviour
	{
		public UIGrid itemsGrid;
		public GameObject itemIconPrefab;

		public event Action ItemsCleared;

		readonly List<GameObject> mIcons = new List<GameObject>();
		int mFlying;

		public void Show()
		{
			Clear();

			List<DIItemData> items = Singleton<User>.instance.dropItemsData.showItems;
			for (int i = 0; i < items.Count; i++)
			{
				Item item = Shop.Instance.GetItemById(items[i].itemID);
				if (item == null)
					continue;

				GameObject icon = GameObjectUtils.AddChild(itemsGrid.gameObject, itemIconPrefab, true, true);
				tk2dBaseSprite sprite = icon.GetComponentInChildren<tk2dBaseSprite>();
				if (sprite != null)
					CollectionManager.DrawImage(sprite, item.name);
				mIcons.Add(icon);
			}
			itemsGrid.Reposition();
		}

		public void OnClose()
		{
			DIAnimationManager animations = DIAnimationManager.instance;
			if (mIcons.Count == 0 || animations == null)
			{
				Clear();
				SaveCalls.Call(ItemsCleared);
				return;
			}

			mFlying = mIcons.Count;
			for (int i = 0; i < mIcons.Count; i++)
				animations.AddAnimation(mIcons[i].transform, true, OnIconArrived);
			mIcons.Clear();
		}

		void OnIconArrived()
		{
			mFlying--;
			if (mFlying == 0)
				SaveCalls.Call(ItemsCleared);
		}

		void Clear()
		{
			for (int i = 0; i < mIcons.Count; i++)
				Destroy(mIcons[i]);
			mIcons.Clear();
		}
	}
}
