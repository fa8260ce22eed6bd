/*
 * A colour swatch slot. Init must run before ShowItem, because ShowItem asks the presenter about
 * ownership. A price sign appears only for items that are neither free nor owned; a gold price
 * above zero wins over silver.
 */
using UnityEngine;
using Slots;

public class ItemColorSlot : BaseColorSlot
{		
	public tk2dSprite iconSprite;
	public GameObject priceSign;
	public UILabel priceLabel;
	public UISprite currencyIcon;
	
	private Item mItem;
	private bool mSelected;
	
	private IShopPresenter mShopPresenter;

	public void Init(IShopPresenter shopPresenter)
	{
        mShopPresenter = shopPresenter;
	}

	public void ShowItem(Item item, bool selected)
	{
		mItem = item;
		mSelected = selected;
		
		if (mItem.isFree || mShopPresenter.IsOwn(mItem))
		{
			priceSign.SetActive(false);
		}
		else
		{
			priceSign.SetActive(true);
			if (mItem.goldPrice > 0)
			{
				priceLabel.text = mItem.goldPrice.ToString();
				currencyIcon.spriteName = "coin_gold_phone";
			}
			else
			{
				priceLabel.text = mItem.silverPrice.ToString();
				currencyIcon.spriteName = "coin_silver_phone";
			}
		}
		
		// Needs at least one colour id; the icon is drawn from the item's first colour.
		Shop.param_t color = Shop.Instance.GetColorById(item.colorIds[0]);
		CollectionManager.DrawImage(iconSprite, color.icon);
	}

	/// <summary>
	/// Flips the local selection before notifying the presenter, so the presenter sees the new
	/// state.
	/// </summary>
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
