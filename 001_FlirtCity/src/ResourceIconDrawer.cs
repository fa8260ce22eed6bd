using System;
using UnityEngine;

/// <summary>
/// Draws the icon of a user resource: a sprite for money, stats and the like, the item's own icon
/// for an item.
/// </summary>
public class ResourceIconDrawer : MonoBehaviour
{
	public UISprite resourceSprite;
	public GameObject itemIconHolder;
	public GameObject itemIconPrefab;
	public Vector3 itemIconScale = new Vector3(100f, 100f, 1f);

	/// <summary>
	/// onDrawn runs once the icon is on screen; an item icon may take a few frames to load.
	/// </summary>
	public void ShowData(UserResource data, int depth, Action onDrawn = null)
	{
		if (data.type == UserResource.EType.Item)
		{
			resourceSprite.gameObject.SetActive(false);
			itemIconHolder.SetActive(true);
			GameObjectUtils.ClearChildren(itemIconHolder);

			int itemId;
			Item item = int.TryParse(data.value, out itemId) ? Shop.Instance.GetItemById(itemId) : null;
			if (item == null)
			{
				SaveCalls.Call(onDrawn);
				return;
			}

			ItemView view = ItemView.ShowItemIcon(item, itemIconHolder, itemIconPrefab, itemIconScale, depth);
			if (view.drawingInProgress && onDrawn != null)
			{
				Action<ItemView> onAllDrawn = null;
				onAllDrawn = (v) =>
				{
					v.OnAllItemsDrawn -= onAllDrawn;
					onDrawn();
				};
				view.OnAllItemsDrawn += onAllDrawn;
			}
			else
			{
				SaveCalls.Call(onDrawn);
			}
		}
		else
		{
			itemIconHolder.SetActive(false);
			resourceSprite.gameObject.SetActive(true);
			resourceSprite.spriteName = data.iconName;
			resourceSprite.depth = depth;
			SaveCalls.Call(onDrawn);
		}
	}
}
