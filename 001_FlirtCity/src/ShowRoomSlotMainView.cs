/*
 * Header of a show-room set. It shows the set's icon and name, a row of hearts filled for owned
 * items, and an owned/total count. SetData does the one-time lookup; UpdateData can be called
 * again to refresh.
 */
using UnityEngine;
using FlirtCity.ShopNS;

public class ShowRoomSlotMainView : MonoBehaviour
{
	public tk2dSprite	icon;
	public UILabel		nameLabel;
	public UILabel      countLabel;
	public UITable heartsGrid;

	public GameObject fullHeartPrefab;
	public GameObject emptyHeartPrefab;

	Shop.param_t mItemStyle;
	
	public void SetData( int styleId,int ownItemsCount,int allItemsCount, bool isLocked )
	{
		mItemStyle = Shop.Instance.GetSetById(styleId);
		CollectionManager.DrawImage(icon, mItemStyle.icon, null, false);
		
		nameLabel.text = mItemStyle.name;
		UpdateData(ownItemsCount, allItemsCount, isLocked);
	}
	
	public void UpdateData(int ownItemsCount, int allItemsCount, bool isLocked)
	{
		// Hearts are rebuilt on every call. A locked set shows no hearts, but the count label is
		// still updated.
		GameObjectUtils.ClearChildren(heartsGrid.gameObject);
		
		if(!isLocked)
		{
			for (int i = 0; i < allItemsCount; i++)
			{
				// The first ownItemsCount hearts are full. With 2 of 5 owned, that is 2 full, 3
				// empty and "2/5".
				GameObjectUtils.AddChild(heartsGrid.gameObject, i < ownItemsCount ? fullHeartPrefab : emptyHeartPrefab, true, false);
			}
			heartsGrid.Reposition();
		}
		
		countLabel.text = ownItemsCount + "/" + allItemsCount;
	}
}
