/*
 * Holds the house editor's state and passes requests between the UI and the shop model. Activating
 * the shop moves the state from NotActive to ChoosingSlot, and selecting a slot moves it to
 * EditingSlot. Deselecting returns it to ChoosingSlot, while deactivating or Reset returns it to
 * NotActive. The constructor initialises the given model. Each change raises its specific event,
 * if there is one, and then the general OnStateChanged. Slot changes, deactivation and reset also
 * clear the model's tried items.
 */
using System.Collections.Generic;

namespace House.Shop
{
	public class HSPresenter
	{
		//-----------------------------------------------------------
		// Constructor - Destructor
		//-----------------------------------------------------------
		public HSPresenter(HSModel shopModel)
		{
			mModel	= shopModel;
			mModel.Init();
			mIsUser = true;
		}

		//-----------------------------------------------------------
		// Events
		//-----------------------------------------------------------
		public event System.Action	OnShopActivated;
		public event System.Action	OnShopDeactivated;
		public event System.Action	OnSlotSelected;
		public event System.Action	OnNeighborSlotSelected;
		public event System.Action	OnSlotDeselected;
		public event System.Action	OnRoomSet;
		public event System.Action	OnRoomCleared;
		public event System.Action	OnStateChanged;

		//-----------------------------------------------------------
		// Properties
		//-----------------------------------------------------------
		public HSModel	model
		{
			get	{ return mModel; }
		}

		public PlayerRoom	room
		{
			get	{ return mRoom; }
		}

		public PlayerRoom.E_RoomSlots	choosedSlot
		{
			get	{ return mChoosedSlot; }
		}

		public EState	state
		{
			get	{ return mState; }
		}

		//-----------------------------------------------------------
		// Methdos
		//-----------------------------------------------------------
		public bool	IsUser()
		{
			return mIsUser;
		}

		/// <summary>
		/// True in both shop states, ChoosingSlot and EditingSlot.
		/// </summary>
		public bool	isEditState
		{
			get	{ return mState == EState.EditingSlot || mState == EState.ChoosingSlot; }
		}

		public void	SetCurrentRoom(PlayerRoom room)
		{
			mRoom	= room;

			CallStateChangeEvent(OnRoomSet);
		}

		public void	ClearCurrentRoom()
		{
			mRoom	= null;

			CallStateChangeEvent(OnRoomCleared);
		}

		public void	ActivateShop()
		{
			mState	= EState.ChoosingSlot;

			CallStateChangeEvent(OnShopActivated);
		}

		public void	DeactivateShop()
		{
			mState	= EState.NotActive;
			mModel.ClearTriedItems();
			CallStateChangeEvent(OnShopDeactivated);
		}

		public void	SelectSlot(PlayerRoom.E_RoomSlots slot)
		{
			mChoosedSlot	= slot;
			mState			= EState.EditingSlot;

			mModel.ClearTriedItems();

			CallStateChangeEvent(OnSlotSelected);
		}

		public void	SelectNeighborSlot(bool next)
		{
			// Requires a room to be set first; the state stays EditingSlot.
			mChoosedSlot	= mRoom.GetNeighborSlot(mChoosedSlot, next);

			mModel.ClearTriedItems();

			CallStateChangeEvent(OnNeighborSlotSelected);
		}

		public void	DeselectSlot()
		{
			mChoosedSlot	= PlayerRoom.E_RoomSlots.Undefined;
			mState			= EState.ChoosingSlot;

			mModel.ClearTriedItems();

			// Besides the local clear, this sends a clearTriedItems request to the server.
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.clearTriedItems, null);

			CallStateChangeEvent(OnSlotDeselected);
		}

		public void Reset()
		{
			mChoosedSlot	= PlayerRoom.E_RoomSlots.Undefined;
			mState			= EState.NotActive;
			mRoom			= null;

			mModel.ClearTriedItems();
			// Passing null raises only the general OnStateChanged.
			CallStateChangeEvent(null);
		}

		public void Reset(IList<Item> equiped, IList<Item> inventory, bool isUser)
		{
			mIsUser = isUser;
			// Passing false skips one model event; the Reset() that follows still clears tried
			// items and raises the presenter's OnStateChanged.
			mModel.ResetAllItems(equiped, inventory, false);
			Reset();
		}

		//-----------------------------------------------------------
		// Private Methods
		//-----------------------------------------------------------
		void	CallStateChangeEvent(System.Action eventFunc)
		{
			// The specific event runs before the general one, so its handlers act first and
			// general listeners run last.
			if (eventFunc != null)
				eventFunc();
			SaveCalls.Call(OnStateChanged);
		}

		//-----------------------------------------------------------
		// Attributes
		//-----------------------------------------------------------
		public enum EState
		{
			NotActive,
			ChoosingSlot,
			EditingSlot
		}

		//-----------------------------------------------------------
		// Private variables
		//-----------------------------------------------------------
		private PlayerRoom					mRoom;
		private EState						mState;
		private PlayerRoom.E_RoomSlots		mChoosedSlot;
		private readonly	HSModel			mModel;
		private							bool mIsUser;
	}
}
