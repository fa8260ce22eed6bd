/*
 * A scrolling list of shop slots. ShowItems clears any item dialog and the old slots, then resets
 * the scroll. It wraps each item in ShopSlotData with callbacks, sorts by the presenter's
 * CompareItems and shows the result. Show then refreshes the full content of every active slot.
 * The slot callbacks route to the presenter; button clicks clear the item dialog first.
 */
using System;
using System.Collections.Generic;
using Slots;

public abstract class SlotContainer : BaseSlotsController
{
	public UIScrollView ScrollView;
	protected IShopPresenter mShopPresenter;

	protected abstract void infoOpenClick(Slots.ShopSlotContent slot);
	protected abstract void infoCloseClick(Slots.ShopSlotContent slot);

	public virtual void Init(IShopPresenter shopPresenter)
	{
		base.Init(shopPresenter.GetSlotContainer());
		mShopPresenter = shopPresenter;
	}

	public override void Show(List<Slots.BaseSlotData> data, Action onContentShowed)
	{
		base.Show(data, onContentShowed);
		UpdateSlots(false);
	}

	/// <summary>
	/// Updates selection on every data entry, then refreshes either just the selection or the whole
	/// content of each visible slot.
	/// </summary>
	public void UpdateSlots(bool onlySelection)
	{
		foreach (Slots.ShopSlotData data in GetSlotsData())
		{
			data.UpdateSelection();
		}

		foreach (Slots.ShopSlotContent content in GetActiveSlots())
		{
			if (content != null)
			{
				if (onlySelection)
				{
					content.UpdateSelection();
				}
				else
				{
					content.UpdateContent();
				}
			}
		}
	}

	/// <summary>
	/// Stops at the first inactive slot, so active slots must come first in mSlots.
	/// </summary>
	protected IEnumerable<Slots.ShopSlotContent> GetActiveSlots()
	{
		for (int i = 0; i < mSlots.Count; i++)
		{
			if (!mSlots[i].gameObject.activeSelf)
			{
				break;
			}
			// Content that is not a ShopSlotContent yields null, which UpdateSlots skips.
			yield return mSlots[i].GetContent() as Slots.ShopSlotContent;
		}
	}

	protected IEnumerable<Slots.ShopSlotData> GetSlotsData()
	{
		for (int i = 0; i < mData.Count; i++)
		{
			yield return mData[i] as Slots.ShopSlotData;
		}
	}
	
	protected virtual void ClearItemDialog()
	{
		
	}

	public virtual void ShowItems(IList<Item> items)
	{
		ClearItemDialog();
		
		Clear();
		ScrollView.ResetPosition();

		List<Slots.BaseSlotData> itemsData = new List<Slots.BaseSlotData>();

		for (int i = 0; i < items.Count; ++i)
		{
			Slots.ShopSlotData data = CreateData(mShopPresenter, items[i]);
			SetCallbacks(data);

			itemsData.Add(data);
		}

		// Sorts before the optional button is appended, so that button always ends up last.
		itemsData.Sort(SortData);

		switch (mShopPresenter.GetState())
		{
			case ShopPresenter.EState.TryOn:
			case ShopPresenter.EState.Sell:
				// In TryOn and Sell states, a non-empty list gets a trailing "toShopButton" entry
				// holding a new empty Item.
				if (itemsData.Count > 0)
				{
                    Slots.ShopSlotData button = new Slots.ShopSlotData(mShopPresenter, new Item(), "toShopButton");
					SetCallbacks(button);
					itemsData.Add(button);
				}
				break;
		}

		Show(itemsData, null);
	}

	protected override void RepositionSlots()
	{
		base.RepositionSlots();
		ScrollView.ResetPosition();
	}
	
	protected virtual Slots.ShopSlotData CreateData(IShopPresenter shopPresenter, Item item)
	{
		return new Slots.ShopSlotData(shopPresenter, item, string.Empty);
	}

	void SetCallbacks(Slots.ShopSlotData data)
	{
		data.OnSlotClick = slotClick;
		data.OnButtonClick = buttonClick;
		data.OnCloseClick = CloseButtonClick;
		data.OnInfoOpenClick = infoOpenClick;
		data.OnInfoCloseClick = infoCloseClick;
	}

    protected virtual void slotClick(Slots.IShopSlotContent slot)
    {
        mShopPresenter.OnSlotClick(slot);
    }
    
    void buttonClick(Slots.IShopSlotContent slot)
    {
		ClearItemDialog();
        mShopPresenter.OnSlotButtonClick(slot);
    }

    void CloseButtonClick(Slots.IShopSlotContent slot)
    {
        mShopPresenter.OnSlotCloseClick(slot);
    }
    
    /// <summary>
    /// Both entries must be ShopSlotData; the order comes from the presenter comparing their items.
    /// </summary>
    int SortData(Slots.BaseSlotData a, Slots.BaseSlotData b)
    {
		Slots.ShopSlotData a1 = a as Slots.ShopSlotData;
		Slots.ShopSlotData b1 = b as Slots.ShopSlotData;
        return mShopPresenter.CompareItems(a1.item, b1.item);
    }
}
