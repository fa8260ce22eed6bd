/*
 * Renders one furniture position in a room. It draws the model's displayed item through its
 * drawer, adds an edit button that selects the slot in the shop presenter, highlights the chosen
 * slot, draws an example item in empty unselected slots while editing, and creates a craft button
 * for items with a craft type. Init hooks into presenter state changes and model changes: the
 * first feed UpdateViewState, the second OnItemsUpdated, which leads to SetData or DrawExample.
 */
using UnityEngine;
using House.DrawerSystem;
using House.Shop;

namespace House
{
	public class RoomSlot : MonoBehaviour 
	{
		public PlayerRoom.E_RoomSlots roomSlotType;
		public HouseSlotDrawer drawer;
		public GameObject craftButtonRoot;
		public GameObject objectHighlight;
		public UIWidget selectSprite;
		public GameObject customEditButtonParent;
		//CONTRACT: Structure hierarchy - Object must contain drawer, select sprite and select button; craftButtonRoot;

		//Craft
		public bool isCraftReady
		{
			get
			{
				// False when no item is set or no craft presenter was given; otherwise true only
				// when the item's craft state is Finished.
				return itemIsSet && mCraftPresenter != null && mCraftPresenter.GetState(mItem.id) == CraftingObject.FurnitureState.Finished;
			}
		}
		CraftButtonView mCraftButtonPrefab;
		CraftButtonView mCraftButton;

		//Data
		Furniture mItem;
		public bool itemIsSet
		{
			get
			{
				return mItem != null;
			}
		}
		CraftPresenter mCraftPresenter;
		UIButton mEditButton;
		HSPresenter mPresenter;
		/// <summary>
		/// Starts true; SetData overwrites it with whether the presenter belongs to the user.
		/// </summary>
		bool mShowCraft = true;

		public void Init(RoomsInitParams initParams, CraftPresenter craftPresenter)
		{
			drawer.Init();
			mCraftPresenter = craftPresenter;
			mCraftButtonPrefab = initParams.craftButtonPrefab;

			// The edit button goes under customEditButtonParent when one is assigned, otherwise
			// under the slot itself.
			GameObject editButtonParent = customEditButtonParent;
			if (editButtonParent == null)
			{
				editButtonParent = this.gameObject;
			}

			mEditButton = GameObjectUtils.AddChild(editButtonParent, initParams.slotEditButtonPrefab, true, false);
			EventDelegate.Add(mEditButton.onClick, OnEditButtonClick);

			mPresenter = initParams.presenter;
			mPresenter.OnStateChanged += OnPresenterStateChanged;
			mPresenter.model.OnStateChanged += OnItemsUpdated;
			
			// View state is applied first, then the current items are loaded.
			UpdateViewState();
			OnItemsUpdated();
		}

		void OnEditButtonClick()
		{
			mPresenter.SelectSlot(roomSlotType);
			objectHighlight.SetActive(true);
		}

		void OnPresenterStateChanged()
		{
			UpdateViewState();
		}

		void UpdateViewState()
		{
			// Three cases. If this slot is being edited, it clears an empty drawer, highlights and
			// hides the edit button. If another slot is being edited, it shows the edit button and
			// draws an example when empty. Outside edit mode, it hides both.
			if (mPresenter.isEditState)
			{
				if(mPresenter.choosedSlot == roomSlotType)
				{
					ResetItemDrawer();
					objectHighlight.SetActive(true);
					mEditButton.gameObject.SetActive(false);
				}
				else if(mPresenter.choosedSlot != roomSlotType)
				{
					objectHighlight.SetActive(false);
					mEditButton.gameObject.SetActive(true);
					if(mItem == null)
					{
						DrawExample();
					}
				}
			}
			else
			{
				ResetItemDrawer();
				objectHighlight.SetActive(false);
				mEditButton.gameObject.SetActive(false);
			}

			UpdateCraftButton();
		}

		void OnItemsUpdated()
		{	
			// In the user's edit mode, an empty slot that isn't chosen shows an example; otherwise
			// it shows the model's displayed furniture for this slot type.
			if(mPresenter.IsUser() && mPresenter.isEditState && mPresenter.choosedSlot != roomSlotType && mItem == null)
			{
				DrawExample();
			}
			else
			{
				var item = mPresenter.model.GetDisplayedFurnitureForSlot(roomSlotType);
				SetData(item, mPresenter.IsUser());
			}
		}

		void UpdateCraftButton()
		{
			if(mCraftButton != null)
			{
				// The craft button is shown only outside the shop, when the slot has a craftable item and
				// crafts are allowed.
				mCraftButton.gameObject.SetActive(mItem != null && !StringUtils.IsEmptyOrZero(mItem.craftType) && mShowCraft && mPresenter.state == HSPresenter.EState.NotActive);
			}
		}

		//Should be called on every room slot
		void SetData(Furniture item, bool showCraft)
		{
			mShowCraft = showCraft;
			bool needRedraw = true;

			// No redraw when the item is the same reference or compares equal; the Equals call is
			// guarded against a null mItem.
			if (mItem == item)
			{
				needRedraw = false;
			}

			if (mItem != null && mItem.Equals(item))
			{
				needRedraw = false;
			}

			mItem = item;

			//Drawing
			if (mItem == null)
			{
				// A null item hides the drawer and any craft button.
				needRedraw = false;
				drawer.gameObject.SetActive(false);

				if (mCraftButton != null)
				{
					mCraftButton.gameObject.SetActive(false);
				}
			}
			else
			{
				if (needRedraw)
				{
					drawer.gameObject.SetActive(true);
					drawer.Draw(mItem);
				}

				if (mShowCraft && !StringUtils.IsEmptyOrZero(mItem.craftType))
				{
					//Create button
					if (mCraftButton == null)
					{
						// Created lazily for the first craftable item and reused afterward.
						mCraftButton = GameObjectUtils.AddChild<CraftButtonView>(craftButtonRoot, mCraftButtonPrefab, setActive: true, hide: false);
						mCraftButton.Init();
					}

					//UI Button data
					mCraftButton.SetData(mItem, selectSprite.CalculateBounds(craftButtonRoot.transform), mCraftPresenter);
					// Visibility is decided after the data is set, from the presenter state.
					UpdateCraftButton();
				}
				else if(mCraftButton != null)
				{
					mCraftButton.gameObject.SetActive(false);
				}
			}
		}

		public string GetDesignValue()
		{
			if (mItem != null)
			{
				return mItem.designBonus;
			}

			return string.Empty;	
		}

		public Collider GetCollider()
		{
			// Returns the craft button's collider when there is both an item and a craft button,
			// otherwise the edit button's collider.
			if(itemIsSet && mCraftButton != null)
			{
				return mCraftButton.GetComponent<Collider>();
			}
			else
			{
				return mEditButton.GetComponent<Collider>();
			}
		}

		void ResetItemDrawer()
		{
			// Clears only an empty slot, so a real item stays drawn.
			if (mItem == null)
			{
				drawer.Reset();
				drawer.gameObject.SetActive(false);
			}
		}

		void DrawExample()
		{
			// Only a HouseItemDrawer can draw examples; with any other drawer the slot is left
			// unchanged.
			var itemDrawer = drawer as HouseItemDrawer;

			if (itemDrawer != null)
			{
				drawer.Reset();
				drawer.gameObject.SetActive(true);
				itemDrawer.DrawExample(mPresenter.model.GetFirstItemOfType(roomSlotType));
			}
		}
	}
}
