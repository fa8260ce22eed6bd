using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws an item's icon under a holder: one sprite per icon part, placed and scaled as the shop
/// configs say, or the plain icon when the item has no parts. Sprites load asynchronously;
/// OnAllItemsDrawn fires when the last one is drawn.
/// </summary>
public class ItemView : MonoBehaviour
{
	public event Action<ItemView> OnAllItemsDrawn;

	private int mPendingSprites;

	public bool drawingInProgress
	{
		get { return mPendingSprites > 0; }
	}

	/// <summary>
	/// scale is the icon's size; a non-zero maxSize shrinks it (keeping proportions) to fit.
	/// Each sprite gets the next widget depth from depth on.
	/// </summary>
	public static ItemView ShowItemIcon(Item item, GameObject holder, GameObject prefab, Vector3 scale, int depth = 0, Vector2 maxSize = default(Vector2))
	{
		ItemView view = holder.GetComponent<ItemView>();
		if (view == null)
		{
			view = holder.AddComponent<ItemView>();
		}
		view.Draw(item, prefab, FitScale(scale, maxSize), depth);
		return view;
	}

	private static Vector3 FitScale(Vector3 scale, Vector2 maxSize)
	{
		float factor = 1f;
		if (maxSize.x > 0f && scale.x > maxSize.x)
		{
			factor = Mathf.Min(factor, maxSize.x / scale.x);
		}
		if (maxSize.y > 0f && scale.y > maxSize.y)
		{
			factor = Mathf.Min(factor, maxSize.y / scale.y);
		}
		return new Vector3(scale.x * factor, scale.y * factor, scale.z);
	}

	private void Draw(Item item, GameObject prefab, Vector3 scale, int depth)
	{
		var sprites = new List<KeyValuePair<tk2dBaseSprite, string>>();

		if (item.resourse.HasParts())
		{
			foreach (ItemPartInfo part in item.resourse.parts)
			{
				string clip = string.IsNullOrEmpty(part.iconClip) ? part.clip : part.iconClip;
				if (string.IsNullOrEmpty(clip))
				{
					continue;
				}
				// Part positions and scales are given for a 100 unit icon.
				Transform trans = AddSprite(prefab, depth + sprites.Count, sprites, clip);
				trans.localPosition = new Vector3(part.iconPos[0] * scale.x / 100f, part.iconPos[1] * scale.y / 100f, part.iconPos[2]);
				trans.localScale = new Vector3(part.iconScale[0] * scale.x / 100f, part.iconScale[1] * scale.y / 100f, scale.z);
				trans.localRotation = Quaternion.Euler(0f, 0f, part.iconRotation);
			}
		}
		else if (!string.IsNullOrEmpty(item.resourse.icon))
		{
			Transform trans = AddSprite(prefab, depth, sprites, item.resourse.icon);
			trans.localPosition = Vector3.zero;
			trans.localScale = scale;
		}

		mPendingSprites += sprites.Count;
		foreach (var pair in sprites)
		{
			CollectionManager.DrawImage(pair.Key, pair.Value, OnSpriteDrawn);
		}
	}

	private Transform AddSprite(GameObject prefab, int depth, List<KeyValuePair<tk2dBaseSprite, string>> sprites, string clip)
	{
		GameObject go = GameObjectUtils.AddChild(gameObject, prefab, true, true);
		TK2DSpriteWidget widget = go.GetComponent<TK2DSpriteWidget>();
		if (widget != null)
		{
			widget.depth = depth;
		}
		sprites.Add(new KeyValuePair<tk2dBaseSprite, string>(go.GetComponent<tk2dBaseSprite>(), clip));
		return go.transform;
	}

	private void OnSpriteDrawn(tk2dBaseSprite sprite)
	{
		mPendingSprites--;
		if (mPendingSprites == 0)
		{
			SaveCalls.Call(OnAllItemsDrawn, this);
		}
	}
}
