using UnityEngine;

/// <summary>
/// Shop or storage slot of a consumable: title, owned count, buy and use buttons and the content
/// view, with effects played after a buy or a use went through.
/// </summary>
public class BuffSlot : BaseBuffShopSlot
{
	public enum E_State
	{
		Shop,
		Storage
	}

	public UILabel Title;
	public UILabel ammoLabel;
	public UIButton buyButton;
	public UIButton UseButton;
	public BaseBuffSlotContent slotContent;
	public Transform animContentParent;
	public GameObject useFX;

	protected E_State mState;

	public override void Init(Consumable item, IBuffAction buffActionHandler, bool canBuy)
	{
		mState = canBuy ? E_State.Shop : E_State.Storage;
		base.Init(item, buffActionHandler, canBuy);
	}

	public override void UpdateSlot()
	{
		if (mItem == null)
			return;

		UpdateTitle(mItem.label);

		if (ammoLabel != null)
		{
			int count = Singleton<User>.instance.GetStorageItemAmmoByItem(mItem);
			ammoLabel.text = "x" + count;
			ammoLabel.gameObject.SetActive(count > 0);
		}

		if (slotContent != null)
			slotContent.Init(mItem, animContentParent, mState);

		UpdateButtonsVisability();
		UpdateButtonsPosition();
	}

	public void OnBuyClick()
	{
		if (mBuffActionHandler != null && mBuffActionHandler.BuyItem(mItem, this))
			PlayBuyFX();
	}

	public void OnUseClick()
	{
		if (mBuffActionHandler != null && mBuffActionHandler.UseItem(mItem, this))
			PlayUseFX();
	}

	protected virtual void UpdateTitle(string title)
	{
		if (Title != null)
			Title.text = title;
	}

	/// <summary>
	/// Buy shows only in the shop, use only while the player owns the item.
	/// </summary>
	protected virtual void UpdateButtonsVisability()
	{
		int count = Singleton<User>.instance.GetStorageItemAmmoByItem(mItem);
		if (buyButton != null)
			buyButton.gameObject.SetActive(mState == E_State.Shop);
		if (UseButton != null)
			UseButton.gameObject.SetActive(count > 0);
	}

	protected virtual void UpdateButtonsPosition() { }

	protected virtual void PlayBuyFX() { }

	protected virtual void PlayUseFX()
	{
		if (useFX == null)
			return;
		useFX.SetActive(false);
		useFX.SetActive(true);
	}
}
