/*
 * Redraws the item icon at a fixed 142 scale on each update, clearing old children first so icons
 * never stack.
 */
using UnityEngine;

public class ClothIcon : ItemIcon
{
	private static readonly Vector3 ICON_SCALE = new Vector3(142f, 142f, 1f);

	public GameObject	SpritePrefab;
	
	protected override void onInit()
	{
	}

	protected override void onUpdate()
	{
		GameObjectUtils.ClearChildren(gameObject);
		ItemView.ShowItemIcon(m_Item, gameObject, SpritePrefab, ICON_SCALE);
	}
}
