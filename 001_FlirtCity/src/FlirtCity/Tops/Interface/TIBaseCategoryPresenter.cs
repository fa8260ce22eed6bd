/*
 * Shared base for category presenters. Subclasses supply the current user, time and player-count
 * text, and the actions for an empty category and for visiting a player. This class keeps the
 * current category description, the delta-view flag and the selected slot.
 */
using System;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	public abstract class TIBaseCategoryPresenter
	{
		private TISlotData mSelectedSlot;
		private TLCategoryDesc mCategoryDesc;
		
		public abstract Player user              { get; }

		public abstract string LocalizeTime(int seconds);
		public abstract string LocalizePlayers(int playerNum);

		public abstract void OnEmptyCategoryClick(TLCategoryPair categoryPair);
		public abstract void VisitPlayer(TLPlayer player);

		public event Action<TISlotData> OnNewSlotSelected;

		public TLCategoryDesc categoryDesc
		{
			get
			{
				return mCategoryDesc;
			}

			set
			{
				mCategoryDesc = value;
			}
		}

		public TISlotData selectedSlot 
		{
			get 
			{
				return mSelectedSlot;
			}
			
			set 
			{
				// Assigning the current slot again does nothing. Any change, including to null
				// through Reset, raises OnNewSlotSelected with the new value.
				if (mSelectedSlot == value)
					return;
				
				mSelectedSlot = value;
				
				SaveCalls.Call(OnNewSlotSelected, mSelectedSlot);
			}
		}

		public bool showDeltaView { get; set; }

		public void Reset()
		{
			selectedSlot = null;
		}
	}
}
