using Slots;

/// <summary>
/// Item slots of the basket window; they have no info dialog.
/// </summary>
public class ShopCloseSlotContainer : SlotContainer
{
	public void Init(CloseShopPresenter presenter)
	{
		base.Init(presenter);
	}

	protected override void infoOpenClick(ShopSlotContent slot)
	{
	}

	protected override void infoCloseClick(ShopSlotContent slot)
	{
	}
}
