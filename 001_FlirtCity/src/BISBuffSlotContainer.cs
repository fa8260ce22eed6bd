/*
 * Shows buff consumables as slots in a three-column ArbitraryGrid, with each slot's column taken
 * from its content type. The grid is laid out when init finishes, and after each update the layout
 * is handed to the EventDispatcher as a single call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BISBuffSlotContainer : BaseBuffSlotContainer
{
	public ArbitraryGrid slotGrid;

	private Item.E_ItemType type = Item.E_ItemType.EIT_BUFFS;

	public override string storageButtonLabelKey
	{
		get
		{
			return "ET_TO_SHOP";
		}
	}

	public override Action storageButtonAction
	{
		get
		{
			return () => 
			{
				Singleton<SceneTeleporter>.instance.GoByShortcut("buffShop/stats");
			};
		}
	}

	protected override void onStartInit()
	{
		// Without buying, rows are placed 50 units closer together.
		if (!canBuy)
			slotGrid.CellHeight -= 50;

		for (int i = 0; i < 3; i++)
			slotGrid.Content.Add(new List<GameObject>());
	}

	protected override void onFinishInit()
	{
		slotGrid.Reposition();
	}
	
	protected override void onFinishUpdate()
	{
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(slotGrid.Reposition, false);
	}

	protected override List<Item> getAllItems(bool isShop)
	{
		List<Consumable> consumables = BuffItemGetter.getAllItems(isShop, Item.E_ItemType.EIT_BUFFS);
		List<Item> result = new List<Item>();

		for (int i = 0; i < consumables.Count; i++)
			result.Add(consumables[i]);

		return result;
	}

	protected override bool isNeedShow(Item inData)
	{
		Consumable itemConsumable = inData as Consumable;
		// A positive duration takes one of the three display fields, so 3 stats plus a duration
		// give 4 and the item is skipped with a warning.
		int paramsCount = itemConsumable.GetStatsCount();

		if (itemConsumable.duration > 0)
			paramsCount++;

		if (paramsCount > 3)
		{
			Debug.LogWarning("[BuffTab] more than max params consumable. ID: " + itemConsumable.id);
			return false;
		}

		// When buying is off, any item within the limit is shown. Otherwise it must pass IsFit for
		// the buff type.
		if (!canBuy)
			return true;

		return itemConsumable.IsFit(type, false);
	}

	protected override void onAddSlot(BaseBuffShopSlot inSlot)
	{
		BuffSlot slot = inSlot as BuffSlot;
		BuffSlotContent content = slot.slotContent as BuffSlotContent;
		// The type's integer value picks the column, so it must be 0, 1 or 2 to match the lists
		// added in onStartInit.
		int index = (int)content.type;

		slotGrid.Content[index].Add(slot.gameObject);
	}
}
