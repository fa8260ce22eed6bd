/*
 * Slot data for one player in a tops list. Selection is stored in the shared presenter, so a slot
 * counts as selected while it is the presenter's selected slot. Select sets it there, then fires
 * the previous slot's OnDeselectEvent. A slot is the user's when the system ids match.
 */
using System;

using FlirtCity.Tops.Logic;
using Slots;

namespace FlirtCity.Tops.Interface
{
	public class TISlotData : BaseSlotData
	{
		public readonly TIBaseCategoryPresenter presenter;
		public readonly TLPlayer player;

		public TISlotData(TIBaseCategoryPresenter presenter, TLPlayer player)
		{
			this.presenter = presenter;
			this.player = player;
		}

		public override string GetDataName()
		{
			return player.playerData.id;
		}

		public event Action OnDeselectEvent;

		public bool isSelected
		{
			get {return presenter.selectedSlot == this;}
		}

		public void Select()
		{
			if (isSelected)
				return;

			var oldSelected = presenter.selectedSlot;
			presenter.selectedSlot = this;

            if (oldSelected != null)
                SaveCalls.Call(oldSelected.OnDeselectEvent);
		}
		
		public bool isUser
		{
			get {return presenter.user.systemId == player.playerData.systemId;}
		}
	}
}
