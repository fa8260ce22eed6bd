/*
 * Grid of shop item slots shown inside an opened show-room slot. Init must run first, because it
 * stores the presenter and item dialog and creates the slot list. ShowItems wires callbacks into
 * each ShopSlotData, spawns a slot and adds it to that list. Button, slot and close clicks go to
 * the presenter. The info click opens the single shared item dialog beside the slot's info button.
 */
using System.Collections.Generic;
using FlirtCity.ShopNS;
using Slots;
using UnityEngine;

namespace FlirtCity.ShowRoom
{
	public class ShowRoomSlotContainer : MonoBehaviour
	{
		public ShopSlotContent slotPrefab;
		public UIGrid slotsGrid;

		ItemDialog mItemDialogObject;
		ShopSlotContent mLastSlotDialog;
		List<ShopSlotContent> mSlots;

		IShopPresenter mPresenter;

		/// <summary>
		/// Reads the list created in Init.
		/// </summary>
		public bool hasSlots	{ get { return mSlots.Count > 0; } }

		public void Init( IShopPresenter presenter, ItemDialog itemDialogObject )
		{
			mPresenter = presenter;
			mItemDialogObject = itemDialogObject;
			mSlots = new List<ShopSlotContent>();
		}

		public void ShowItems( List<BaseSlotData> data )
		{
			// Entries are treated as ShopSlotData. New slots are appended to any already present,
			// so callers clear first when replacing.
			for (int i = 0; i < data.Count; i++)
			{
				SetCallbacks(data[i] as ShopSlotData);

				ShopSlotContent slot = GameObjectUtils.AddChild<ShopSlotContent>(slotsGrid.gameObject, slotPrefab, true, true);

				slot.SetData(data[i],false);
				
				mSlots.Add(slot);
			}
			
			slotsGrid.Reposition();	
		}

		public void UpdateIcons()
		{
			for (int i = 0; i < mSlots.Count; i++)
			{
				mSlots[i].UpdateIcon();
			}
		}

		public void UpdateSlots()
		{
			for (int i = 0; i < mSlots.Count; i++)
			{
				mSlots[i].UpdateContent();
				mSlots[i].UpdateSelection();
			}
		}

		protected void slotClick(IShopSlotContent slot)
		{
			mItemDialogObject.ForceClose();
		}
		
		protected void infoOpenClick(ShopSlotContent slot)
		{
			// The button position is read before the dialog is shown so the dialog can appear
			// beside it.
			Vector3 buttonPos = slot.GetInfoButtonTransform().position;

			setDialogSlot(slot);
			
			mItemDialogObject.Show(buttonPos, slot.item);
		}		

		protected void infoCloseClick(ShopSlotContent slot)
		{

		}

		void setDialogSlot(ShopSlotContent slot)
		{
			// Tells the slot that held the dialog before that its dialog has closed, then tracks
			// the new one.
			if(mLastSlotDialog != null)
			{
				mLastSlotDialog.OnItemDialogClosed();
			}
			mLastSlotDialog = slot;
		}
		
		public void ClearSlots()
		{
			GameObjectUtils.ClearChildren(slotsGrid.gameObject);
			mSlots.Clear();
		}
		

		void SetCallbacks(ShopSlotData data)
		{
			data.OnSlotClick = ShopSlotClick;
			data.OnButtonClick = buttonClick;
			data.OnCloseClick = CloseButtonClick;
			data.OnInfoOpenClick = infoOpenClick;
			data.OnInfoCloseClick = infoCloseClick;
		}
		
		protected virtual void ShopSlotClick(IShopSlotContent slot)
		{
			mPresenter.OnSlotClick(slot);
		}
		
		void buttonClick(IShopSlotContent slot)
		{
			// An open info dialog is closed before the presenter handles the buy or select button.
			ClearItemDialog();
			mPresenter.OnSlotButtonClick(slot);
		}

		void CloseButtonClick(IShopSlotContent slot)
		{
			mPresenter.OnSlotCloseClick(slot);
		}

		void ClearItemDialog()
		{
			if (mItemDialogObject.IsOpen())
			{
				mItemDialogObject.ForceClose();
			}
		}
	}
}
