using Slots;

/// <summary>
/// Scrolling item slots of a shop; the info button of a slot opens the item dialog beside it.
/// </summary>
public class ShopSlotContainer : SlotContainer
{
	public ItemDialog itemDialog;

	private ShopSlotContent mDialogSlot;

	protected override void infoOpenClick(ShopSlotContent slot)
	{
		if (itemDialog == null)
		{
			return;
		}
		if (mDialogSlot != null && mDialogSlot != slot)
		{
			mDialogSlot.OnItemDialogClosed();
		}
		mDialogSlot = slot;
		itemDialog.Show(slot.GetInfoButtonTransform().position, slot.item);
	}

	protected override void infoCloseClick(ShopSlotContent slot)
	{
		ClearItemDialog();
	}

	protected override void ClearItemDialog()
	{
		if (itemDialog != null && itemDialog.IsOpen())
		{
			itemDialog.ForceClose();
		}
		if (mDialogSlot != null)
		{
			mDialogSlot.OnItemDialogClosed();
			mDialogSlot = null;
		}
	}
}
