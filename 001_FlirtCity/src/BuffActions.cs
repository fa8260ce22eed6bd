/// <summary>
/// Buys and uses consumables through the server: the money is checked first, and the reply
/// updates storage and money. Super actions are used only inside a show, raws never.
/// </summary>
public class BuffActions : IBuffAction
{
	readonly IGetRequestAnswer mSender;

	public BuffActions(IGetRequestAnswer sender)
	{
		mSender = sender;
	}

	public bool BuyItem(Consumable item, BuffSlot buffSlot)
	{
		RequestBehaviour.Requests request;
		// Each buyable type has its own buy request; any other type returns false without a sound
		// or a request.
		switch (item.type)
		{
			case Item.E_ItemType.EIT_BUFFS: request = RequestBehaviour.Requests.buffBuy; break;
			case Item.E_ItemType.EIT_ENERGETICS: request = RequestBehaviour.Requests.energyBuy; break;
			case Item.E_ItemType.EIT_SUPER_ACTIONS: request = RequestBehaviour.Requests.cheatBuy; break;
			case Item.E_ItemType.EIT_RAW: request = RequestBehaviour.Requests.buyRaws; break;
			default: return false;
		}

		RequestFormat buyRequest = new RequestFormat(request, new object[] { item.id });
		// A short purse plays the warning sound and returns false, so BuffSlot.OnBuyClick plays no
		// buy effect.
		if (!Singleton<User>.instance.CheckMoney(item.goldPrice, item.silverPrice, buyRequest))
		{
			SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.button_warning);
			return false;
		}

		SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.buy_click);
		// The reply goes to mSender; in the buff shop scene that handler refreshes the tab slots.
		SingletonBehaviour<RequestBehaviour>.instance.Send(request, mSender, item.id);
		return true;
	}

	public bool UseItem(Consumable item, BuffSlot buffSlot)
	{
		// With none of the item in storage nothing is sent and no use effect plays.
		if (Singleton<User>.instance.GetStorageItemAmmoByItem(item) < 1)
			return false;

		RequestBehaviour.Requests request;
		// Only buffs and energetics have a use request here; every other type returns false.
		switch (item.type)
		{
			case Item.E_ItemType.EIT_BUFFS: request = RequestBehaviour.Requests.useBuff; break;
			case Item.E_ItemType.EIT_ENERGETICS: request = RequestBehaviour.Requests.useEnergetic; break;
			default: return false;
		}

		SingletonBehaviour<RequestBehaviour>.instance.Send(request, mSender, item.id);
		return true;
	}
}
