/*
 * Renders one wheel-of-fortune prize and lets the wheel dim it. Show picks a look by resource
 * type: coin and ticket prizes reuse the built-in icon and amount label, items are drawn into
 * iconHolder through ItemView, and jackpot and spin prizes instantiate a prefab there. After a
 * redraw, FillSpritesLists records the base color of the child widgets. UpdateShading later scales
 * those stored base colors, so dimming starts from the undimmed colors instead of compounding.
 */
using System.Collections.Generic;
using UnityEngine;
using winSystem;

public class WheelOfFortuneSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel  ammoLabel;

	public GameObject   iconHolder;
	public GameObject   iconPrefab;

	public tk2dSprite   jackpotIconPrefab;
	public tk2dSprite   spinTicketsIconPrefab;

	private static readonly Vector3 ITEM_SCALE = new Vector3(200f, 200f, 1f);
	private static readonly Vector3 BUFF_SCALE = new Vector3(125f, 125f, 1f);
	private static readonly Vector3 HOLDER_SCALE = new Vector3(1f, 1f, 1f);
	private static readonly Vector2 MAX_SIZE = new Vector2(100f, 80f);

	/// <summary>
	/// Base (undimmed) color per widget; UpdateShading reads only from here, never from a widget's
	/// current color.
	/// </summary>
	private Dictionary<UIWidget, Color> mUiSprites;
    private Transform mTransf;
    private WOFSlotFXManager mFxManager;
    /// <summary>
    /// Last multiplier applied; starts at 1 because widgets begin undimmed.
    /// </summary>
    private float mOldShading = 1f;

    /// <summary>
    /// Sets each tracked widget to its base RGB times shading, e.g. base (0.8, 0.6, 0.4) at 0.5
    /// gives (0.4, 0.3, 0.2); the three-argument Color constructor sets alpha to 1. A repeated call
    /// with the same value does nothing.
    /// </summary>
    public void UpdateShading(float shading)
    {
        if (shading != mOldShading)
        {
            foreach (var spr in mUiSprites)
            {
                spr.Key.color = new Color(spr.Value.r * shading, spr.Value.g * shading, spr.Value.b * shading);
            }
            mOldShading = shading;
        }
    }

    /// <summary>
    /// Snapshots every child widget with its current color as the base for shading, keeping the stored
    /// base of widgets already tracked; widgets added later are not dimmed until this runs again.
    /// </summary>
    private void FillSpritesLists()
    {
        if (mTransf == null)
        {
            mTransf = transform;
        }
        Dictionary<UIWidget, Color> oldSprites = mUiSprites;
        mUiSprites = new Dictionary<UIWidget, Color>();
        UIWidget[] widgets = mTransf.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; i++)
        {
            if (widgets[i].gameObject.name == "Pin1")
            {
                continue;
            }
            // A tracked widget may currently show a dimmed color, so reading its color again would
            // store the dimmed value as the base and make the dimming permanent.
            Color baseColor;
            if (oldSprites == null || !oldSprites.TryGetValue(widgets[i], out baseColor))
            {
                baseColor = widgets[i].color;
            }
            mUiSprites.Add(widgets[i], baseColor);
        }
    }
	
	public void Show(WheelData.Slot slot)
	{
		// The previous prefab or item icon is removed first, so switching prizes does not stack
		// icons.
		GameObjectUtils.ClearChildren(iconHolder);

		switch(slot.value.type)
		{
		case UserResource.EType.Silver: icon.spriteName = "coin_silver_phone"; ammoLabel.text = slot.value.value; ammoLabel.gameObject.SetActive(true); icon.gameObject.SetActive(true); iconHolder.gameObject.SetActive(false); break;
		case UserResource.EType.Gold:   icon.spriteName = "coin_gold_phone"; ammoLabel.text = slot.value.value; ammoLabel.gameObject.SetActive(true); icon.gameObject.SetActive(true); iconHolder.gameObject.SetActive(false); break;
		case UserResource.EType.Tickets:  icon.spriteName = "icon_ticket"; ammoLabel.text = slot.value.value; ammoLabel.gameObject.SetActive(true); icon.gameObject.SetActive(true); iconHolder.gameObject.SetActive(false); break;
		case UserResource.EType.Item:   
                    icon.gameObject.SetActive(false);
			        ammoLabel.gameObject.SetActive(false);
			        iconHolder.gameObject.SetActive(true);
			        // For item prizes the value string holds the shop item id; a non-numeric value
			        // makes int.Parse throw.
			        int itemID = int.Parse(slot.value.value);
				    Item item = Shop.Instance.GetItemById(itemID);
				    if (item != null)
				    {
						ItemView view = ItemView.ShowItemIcon(item,
					                        iconHolder,
					                        iconPrefab,
					                        item.type.Equals(Item.E_ItemType.EIT_BUFFS) ? BUFF_SCALE : ITEM_SCALE,
					                        1,
					                        MAX_SIZE);
						// Item icons may finish drawing later; widgets created then are only
						// picked up by rebuilding the list once drawing ends.
						if (view.drawingInProgress) 
						{
							view.OnAllItemsDrawn += OnAllItemsDrawn;
						} else 
						{
							OnAllItemsDrawn(view);
						}
				    }
				    else
				    {
					    Debug.LogException(new System.Exception("[WheelOfFurtuneSlot] unknown item id: " + itemID));
				    }
					iconHolder.transform.localScale = HOLDER_SCALE;
		    break;
		case UserResource.EType.Jackpot:
			icon.gameObject.SetActive(false);
			ammoLabel.gameObject.SetActive(false);
			GameObjectUtils.AddChild(iconHolder.gameObject, jackpotIconPrefab, false, false);
			iconHolder.gameObject.SetActive(true);
			break;			
		case UserResource.EType.WheelSpins:
			icon.gameObject.SetActive(false);
			GameObjectUtils.AddChild(iconHolder.gameObject, spinTicketsIconPrefab, false, false);
			iconHolder.gameObject.SetActive(true);
			ammoLabel.text = slot.value.value;
			ammoLabel.gameObject.SetActive(true);
			break;
		}
	    // The list is rebuilt after all children have changed, then reset to full brightness; if
	    // shading is already 1, UpdateShading leaves the colors as they are.
	    FillSpritesLists();
	    UpdateShading(1f);
	}

	private void OnAllItemsDrawn(ItemView itemView)
	{
		// The handler detaches itself so each view triggers one rebuild; removing a handler that
		// was never added, as on the direct call from Show, has no effect.
		itemView.OnAllItemsDrawn -= OnAllItemsDrawn;
		FillSpritesLists();
	}
}
