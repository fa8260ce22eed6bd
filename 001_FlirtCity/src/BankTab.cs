using System;
using UnityEngine;

/// <summary>
/// The bank tab: its bank slots (the slot objects under the tab) hold its category's cards in
/// order; a slot without a card is free. Its storage button leads to the bank.
/// </summary>
public class BankTab : BaseBuffTab
{
	private const string BANK_SHORTCUT = "BuffShop/gold";

	public Bank.BankCardsCategory.ECategory category;

	private Bank.View.BankSlot[] mSlots = new Bank.View.BankSlot[0];

	public override string storageButtonLabelKey
	{
		get { return "ET_TO_BANK"; }
	}

	public override Action storageButtonAction
	{
		get { return () => Singleton<SceneTeleporter>.instance.GoByShortcut(BANK_SHORTCUT); }
	}

	public override void UpdateSlots(bool refill = false)
	{
		mSlots = GetComponentsInChildren<Bank.View.BankSlot>(true);
		System.Collections.Generic.List<Bank.BankCard> cards = Bank.BankCards.GetCards(category);
		for (int i = 0; i < mSlots.Length; i++)
		{
			mSlots[i].SetData(i < cards.Count ? cards[i] : null);
		}
	}

	public override bool HasItemsToShow(bool isShop)
	{
		return mSlots.Length > 0;
	}

	public override bool IsEmpty()
	{
		foreach (Bank.View.BankSlot slot in mSlots)
		{
			if (!slot.isFree)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The first free slot, or null when every slot holds a card.
	/// </summary>
	public Bank.View.BankSlot FindFreeSlot()
	{
		UpdateSlots();
		foreach (Bank.View.BankSlot slot in mSlots)
		{
			if (slot.isFree)
			{
				return slot;
			}
		}
		return null;
	}
}
