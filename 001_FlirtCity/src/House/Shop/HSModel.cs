/*
 * Holds the house shop's furniture catalogue and the player's item state, and turns player actions
 * into state changes. Init must run first: it creates the HSItems store of owned, equipped and
 * tried items, and builds a per-slot catalogue from the furniture a subclass supplies, with each
 * list sorted by level. Buying, selling and display toggles update that store, call a virtual hook
 * that subclasses can override, and then raise OnStateChanged through SaveCalls.Call. The base
 * try, untry, buy and sell hooks also raise the event, so one action can raise it more than once.
 */
using System.Collections.Generic;
using Slots;
using winSystem;

namespace House.Shop
{
	public abstract class HSModel
	{
		public event System.Action	OnStateChanged;

		//-----------------------------------------------------------
		// Methods
		//-----------------------------------------------------------
		public void	Init()
		{
			mItems			= new HSItems();
			mAllFurniture	= new Dictionary<PlayerRoom.E_RoomSlots, List<Furniture> >();

			IEnumerable<Furniture>	furns = GetAllFurniture();
			foreach (Furniture furn in furns)
			{
				// This filter applies only when isMale is true, and then entries whose sex flag is
				// false are skipped; when isMale is false every entry passes.
				if (isMale && isMale != furn.sex)
					continue;
				
				// A hidden entry stays in the catalogue only if its id is in
				// Settings.defaultItems.
				if (furn.visible || Settings.defaultItems.Contains(furn.id))
				{
					List<Furniture>		furnList;
					if (!mAllFurniture.TryGetValue(furn.slot, out furnList))
					{
						furnList = new List<Furniture>();
						mAllFurniture.Add(furn.slot, furnList);
					}
					furnList.Add(furn);
				}
			}

			// Ascending level puts the lowest-level item at index 0, which GetFirstItemOfType
			// returns and the panel's auto-try uses through its first slot.
			foreach (var pair in mAllFurniture)
				pair.Value.Sort(SortItemsFunc);
		}

		int	SortItemsFunc(Furniture a, Furniture b)
		{
			return a.level.CompareTo(b.level);
		}

		/// <summary>
		/// Returns the first displayed item that is Furniture and sits in the given slot, or null
		/// when nothing is displayed there.
		/// </summary>
		public Furniture	GetDisplayedFurnitureForSlot(PlayerRoom.E_RoomSlots slotType)
		{
			foreach (Item item in mItems.GetDisplayedItems())
			{
				Furniture	furn = item as Furniture;
				if (furn != null && furn.slot == slotType)
					return furn;
			}

			return null;
		}

		/// <summary>
		/// Returns the cached sorted list itself, not a copy, so a change to it alters the
		/// catalogue; returns null when the slot has no entries.
		/// </summary>
		public IList<Furniture>	GetAllItemsForType(PlayerRoom.E_RoomSlots roomSlot)
		{
			List<Furniture>	items = null;
			if (mAllFurniture.TryGetValue(roomSlot, out items))
				return items;

			return null;
		}

		public Furniture	GetFirstItemOfType(PlayerRoom.E_RoomSlots roomSlot)
		{
			Furniture	firstItem = null;
			List<Furniture>	items = null;
			if (mAllFurniture.TryGetValue(roomSlot, out items))
			{
				if (items.Count > 0)
					firstItem = items[0];
			}

			return firstItem;
		}

		/// <summary>
		/// Passing false for callChangedEvent lets a caller reset the store and then raise its own
		/// notification.
		/// </summary>
		public void	ResetAllItems(IList<Item> equiped, IList<Item> inventory, bool callChangedEvent)
		{
			mItems.Reset(equiped, inventory);

			if (callChangedEvent)
				SaveCalls.Call(OnStateChanged);
		}

		public virtual void	ClearTriedItems()
		{
			mItems.ClearTriedItems();
			SaveCalls.Call(OnStateChanged);
		}

		/// <summary>
		/// CanBuy decides first; the local store is updated before OnBuy runs, so a subclass hook
		/// sees the item as already bought.
		/// </summary>
		public bool	TryToBuy(Furniture item)
		{
			if (CanBuy(item))
			{
				mItems.BuyItem(item, true);
				OnBuy(item);
				SaveCalls.Call(OnStateChanged);
				return true;
			}

			return false;
		}

		public void	Sell(Furniture item)
		{
			mItems.SellItem(item);
			OnSell(item);
			SaveCalls.Call(OnStateChanged);
		}

		/// <summary>
		/// Owned and equipped: a displayed item is dropped, otherwise every item GetItemsToUntry
		/// returns is untried. Owned but not equipped: the item is used. Not owned: a displayed
		/// item is untried, otherwise it is tried on. Each branch calls its hook before the final
		/// state event.
		/// </summary>
		public void ChangeItemDisplaying(Furniture item)
		{
			bool has = mItems.HasItem(item);
			bool isDisp = mItems.IsDisplayed(item);

			if (has)
			{
				if (mItems.IsEquiped(item))
				{
					if (isDisp)
					{
						mItems.DropItem(item);
						OnDrop(item);
					}
					else
					{
						IList<Item>	updItems = mItems.GetItemsToUntry(item);
						foreach (Item updItem in updItems)
						{
							mItems.UntryItem(updItem);
							OnUntry(updItem as Furniture);
						}
					}
				}
				else
				{
					mItems.UseItem(item);
					OnUse(item);
				}
			}
			else
			{
				if (isDisp)
				{
					mItems.UntryItem(item);
					OnUntry(item);
				}
				else
				{
					mItems.TryItem(item);
					OnTry(item);
				}
			}

			SaveCalls.Call(OnStateChanged);
		}

		public bool	IsOwned(Furniture item)
		{
			return mItems.HasItem(item);
		}

		public bool IsDisplayed(Furniture item)
		{
			return mItems.IsDisplayed(item);
		}

		//-----------------------------------------------------------
		// Protected methods
		//-----------------------------------------------------------
		//	Abstract
		protected abstract IEnumerable<Furniture>	GetAllFurniture();

		//	Virtual
		protected virtual void	OnTry(Furniture item)
		{
			SaveCalls.Call(OnStateChanged);
		}

		protected virtual void	OnUntry(Furniture item)
		{
			SaveCalls.Call(OnStateChanged);
		}

		protected virtual bool	CanBuy(Furniture item)
		{
			return true;
		}

		protected virtual void	OnBuy(Furniture item)
		{
			SaveCalls.Call(OnStateChanged);
		}

		protected virtual void	OnUse(Furniture item)
		{

		}

		protected virtual void OnDrop(Furniture item)
		{

		}

		protected virtual void OnSell(Furniture item)
		{
			SaveCalls.Call(OnStateChanged);
		}

		protected virtual bool	isMale
		{
			get { return false; }
		}

		//-----------------------------------------------------------
		// Protected variables
		//-----------------------------------------------------------
		protected	HSItems	mItems;
		//-----------------------------------------------------------
		// Private Variables
		//-----------------------------------------------------------
		private Dictionary<PlayerRoom.E_RoomSlots, List<Furniture> >	mAllFurniture;
	}
}
