using Scene.History;
using Slots;

/// <summary>
/// The wardrobe: the player's own clothes by tab, put on or taken off with a click. Its switch
/// turns on the sell mode, where the slot button sells the item.
/// </summary>
public class WardrobeShopPresenter : ShopPresenter
{
	public override bool wardrobeMode
	{
		get { return true; }
	}

	public override bool showBucketInfo
	{
		get { return true; }
	}

	protected override EState GetStartState()
	{
		return EState.TryOn;
	}

	protected override ShopTabsContent CreateTabsContent()
	{
		var content = new WardrobeTabsContent();
		content.SetUserItems(mModel);
		return content;
	}

	protected override void OnShopStarted()
	{
	}

	public override SHData GetCurrentState()
	{
		return new SHData("wardrobe/" + (tabsLogic != null ? tabsLogic.GetIconIndex() : startTab));
	}

	public override void ApplyState(SHData a_state, bool a_sceneStart)
	{
		if (a_state == null || string.IsNullOrEmpty(a_state.data))
		{
			return;
		}
		string[] parts = a_state.data.Split('/');
		base.ApplyState(new SHData(parts[parts.Length - 1]), a_sceneStart);
	}

	public void ToggleSellMode(bool value)
	{
		mState = value ? EState.Sell : EState.TryOn;
		WardrobeSlotsContainer container = slotsGrid as WardrobeSlotsContainer;
		if (container != null)
		{
			container.SetIsSellMode(value);
		}
		tabsLogic.ReopenTab();
	}

	public override void OnSlotClick(IShopSlotContent slot)
	{
		ShopSlotData data = slot.GetData() as ShopSlotData;
		bool toShop = data != null && data.tag == ClothShopDefines.WARDROBE_TO_SHOP_BUTTON_EXTRA_DATA;
		// While selling, a click on an item changes nothing on the character.
		if (mState == EState.Sell && !toShop)
		{
			return;
		}
		base.OnSlotClick(slot);
	}

	public override void OnSlotButtonClick(IShopSlotContent slot)
	{
		Item item = slot.GetItem();
		if (mState != EState.Sell || item == null)
		{
			base.OnSlotButtonClick(slot);
			return;
		}
		if (!IsOwn(item) || item.isFree)
		{
			return;
		}
		winSystem.WinHelper.ShowSellItemWindow(item.GetSellPrice(), () => SellItem(item));
	}

	/// <summary>
	/// The sold item leaves the wardrobe; the server pays the price.
	/// </summary>
	public void SellItem(Item item)
	{
		mModel.SellItem(item);
		Send(RequestBehaviour.Requests.itemSell, item.id);
		OnModelChanged(false);
		tabsLogic.ReopenTab();
	}

	protected override bool TryCloseShop()
	{
		return false;
	}
}
