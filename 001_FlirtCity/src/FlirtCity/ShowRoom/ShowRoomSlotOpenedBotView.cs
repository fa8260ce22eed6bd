/*
 * Bot panel for the active show-room slot. It shows the user's current bot, the user's tried
 * bonuses, a selection highlight and a grid of the set's items sorted by level. Init must be
 * called with the shop presenter before use. The first UpdateView fills the item grid and holds
 * the icon refresh and bot redraw until OnAnimationEnd, after the expand animation. Later updates
 * refresh the slots and redraw at once.
 */
using System.Collections.Generic;
using FlirtCity.ShopNS;
using UnityEngine;
using Slots;
using ItemsTrySystem;	

namespace FlirtCity.ShowRoom
{
	public class ShowRoomSlotOpenedBotView : ShowRoomSlotBaseBotView
	{
		public ClothSelectAnimationController selectAnimController;

		IShopPresenter mShopPresenter;
		
		ItemDialog mItemInfoDialog;

		System.Action OnUpdateIcons;

		List<Item> mTempItems;
		BotDrawerData mTempUserItems;

		public void Init( IShopPresenter shopPresenter, ItemDialog itemInfoDialog )
		{
			mShopPresenter = shopPresenter;
			mItemInfoDialog = itemInfoDialog;
			data.slotContainer.Init( shopPresenter, mItemInfoDialog );

			Transform selectOnTransform = data.botDrawer.transform;
			Transform selectAnim = selectAnimController.transform;

			// The highlight sits on the bot's x/y at z -1 with the same scale, and its particle
			// renderer is set to sorting order 1.
			selectAnim.localPosition = new Vector3(selectOnTransform.localPosition.x, selectOnTransform.localPosition.y, -1f);
			selectAnim.localScale = selectOnTransform.localScale;

			selectAnimController.ps.GetComponent<Renderer>().sortingOrder = 1;
		}

		/// <summary>
		/// Left empty on purpose for SetItems; drawing happens in pDrawBot once the slots are
		/// ready.
		/// </summary>
		protected override void DrawBot(List<Item> items, BotDrawerData mUserItems, bool isLocked)
		{
		}

		private void pDrawBot(List<Item> items, BotDrawerData mUserItems, bool isLocked)
		{
			// Draws the user's displayed items, not the items passed in, on the real model
			// (false).
			data.botDrawer.DrawBot( mUserItems.GetDisplayedItems(), false );
		}

		/// <summary>
		/// Ignores setId and always shows the user's overall tried bonuses.
		/// </summary>
		public override void DrawStats(int setId)
		{
			GameObjectUtils.ClearChildren(data.paramsGrid.gameObject);			
			DrawExpBonus(User.instance.tryedItems);
			
			DrawKICBonus(User.instance.tryedItems);
			
			DrawEnergyBonus(User.instance.tryedItems);
			data.paramsGrid.Reposition();
		}

		public override void UpdateView(List<Item> items, BotDrawerData userItems )
		{
			DrawStats(0);

			data.slotContainer.gameObject.SetActive(true);
			if( data.slotContainer.hasSlots )
			{
				data.slotContainer.UpdateSlots();
				pDrawBot(items, userItems, true);
			}
			else
			{
				// Kept until UpdateIcons consumes them after the animation.
				mTempItems = items;
				mTempUserItems = userItems;
				FillSlots(items);
			}
		}

		void FillSlots(List<Item> items)
		{
			List<BaseSlotData> data = new List<BaseSlotData>();
			for (int i = 0; i < items.Count; i++)
			{
				var slotData = new ShopSlotData(mShopPresenter, items[i], string.Empty );				
				data.Add(slotData);
			}

			// Sorted by item level ascending. Example: levels 7, 2, 5 are shown as 2, 5, 7.
			data.Sort(SortItemSlotsBuyLevel);

			this.data.slotContainer.ClearSlots();
			this.data.slotContainer.ShowItems(data);

			// Armed only on a fresh fill, so OnAnimationEnd does nothing on later updates.
			OnUpdateIcons = UpdateIcons;
		}

		void UpdateIcons()
		{			
			data.slotContainer.UpdateIcons();
			pDrawBot(mTempItems, mTempUserItems, true);
			mTempItems = null;
			mTempUserItems = null;
		}

		private int SortItemSlotsBuyLevel(BaseSlotData a, BaseSlotData b)
		{
			ShopSlotData slot1 = a as ShopSlotData;
			ShopSlotData slot2 = b as ShopSlotData;			
			int result = slot1.item.level.CompareTo(slot2.item.level);
			return result;
		}

		protected override void DrawBaseUIItems(int unlockLevel, bool isLocked) 
		{
			data.buyAllButton.SetActive(false);
			data.leftArrow.SetActive(true);
		}	

		public override void Close()
		{
			selectAnimController.Hide();
			mItemInfoDialog.ForceClose();
		}

		protected override void OnUpdateSizeFinish() { }	

		public void UpdateBotSelection(Item item)
		{
			List<tk2dSprite> willBeSelected = new List<tk2dSprite>();
			tk2dSprite[] sprites = data.botDrawer.GetSpritesForItem( item );
			for (int i = 0; i < sprites.Length; i++)
				willBeSelected.Add(sprites[i]);
			
			selectAnimController.UpdateMesh(willBeSelected.ToArray());
		}

		public override void OnAnimationEnd()
		{
			SaveCalls.Call(OnUpdateIcons);
			// Cleared after the call so one fill triggers the deferred refresh at most once.
			OnUpdateIcons = null;
		}
	}
}
