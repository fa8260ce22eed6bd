using UnityEngine;
using Slots;

/// <summary>
/// A skin colour swatch slot. Init must run before ShowItem, because it creates the ItemIcon child
/// from the presenter's icon prefab. ShowItem passes the item to that icon. A click flips the
/// selection and then notifies the presenter.
/// </summary>
public class SkinColorSlot : BaseColorSlot
{
	private Item mItem;
	
	private bool mSelected;
	
	private OrganShopPresenter mShopPresenter;
	
	private ItemIcon mIconInstance;

	public void Init(OrganShopPresenter shopPresenter)
	{
		mShopPresenter = shopPresenter;
		mIconInstance = GameObjectUtils.AddChild<ItemIcon>(gameObject, shopPresenter.iconPrefab, true, true);
	}

	public void ShowItem(Item item, bool selected)
	{
		mItem = item;
		mSelected = selected;
		
		mIconInstance.SetData(item);
	}

	public void OnSlotClick()
	{
        mSelected = !mSelected;
		mShopPresenter.OnSlotClick(this);
	}
	
	void SetSelection(bool value)
	{
		mSelected = value;
	}

	public override Item GetItem()
	{
		return mItem;
	}

	public override BaseSlotData GetData()
	{
		return null;
	}

	public override Transform GetButtonTransf()
	{
		return transform;
	}

	public override bool IsSelected()
	{
		return mSelected;
	}

	public override void Select()
	{
		SetSelection(true);
	}

	public override void Deselect()
	{

	}
}
