/*
 * Bot panel for a slot that is not the active one. It draws the set's items on a dummy model and
 * tints every sprite when the set is locked. Locked sets show their unlock level and turn off the
 * slot collider. Unlocked sets list the tried bonuses for the set. Close undoes the tint and hides
 * the lock section.
 */
using System.Collections.Generic;
using FlirtCity.ShopNS;
using UnityEngine;
using ItemsTrySystem;	

namespace FlirtCity.ShowRoom
{
	public class ShowRoomSlotClosedBotView : ShowRoomSlotBaseBotView
	{
		public GameObject lockSection;
		public UILabel lockLabel;
		public Collider slotCollider;

		readonly Color32 LOCKED_TINT_COLOR = new Color32(255, 222, 204, 50);

		/// <summary>
		/// Set by DrawBot, which SetItems runs before DrawStats, so the stats see the current lock
		/// state.
		/// </summary>
		bool mIsLocked = true;

		protected override void DrawBot(List<Item> items, BotDrawerData mUserItems, bool isLocked)
		{
			var printedOut = new List<Item>(items);

			mIsLocked = isLocked;
			
			// true selects the dummy model in ShowRoomUserBotDrawer.
			data.botDrawer.DrawBot(printedOut, true);
			
			OnBotDrawEnd(gameObject);
		}

		private void OnBotDrawEnd(GameObject go)
		{
			var sprites = data.botDrawer.GetAllSprites();
			for (int i = 0; i < sprites.Length; i++)
			{
				if(sprites[i] != null)
				{
					TK2DSpriteWidget spriteWidget = sprites[i].GetComponent<TK2DSpriteWidget>();
					if(spriteWidget != null)
					{
						if(mIsLocked)
						{
							spriteWidget.shaderType = TK2DSpriteWidget.EShaderType.Solid;
							// Solid shader with alpha 50 out of 255 makes the bot a faint tint.
							spriteWidget.color = LOCKED_TINT_COLOR;
						}
					}
				}
			}
		}

		private void RestoreShaders()
		{
			var sprites = data.botDrawer.GetAllSprites();
			for (int i = 0; i < sprites.Length; i++)
			{
				if(sprites[i] != null)
				{
					TK2DSpriteWidget spriteWidget = sprites[i].GetComponent<TK2DSpriteWidget>();
					if(spriteWidget != null)
					{
						// Only sprites in the Solid state from locking are reset to the Simple
						// shader and white.
						if(spriteWidget.shaderType == TK2DSpriteWidget.EShaderType.Solid )
						{
							spriteWidget.shaderType = TK2DSpriteWidget.EShaderType.Simple;
							spriteWidget.color = Color.white;
						}
					}
				}
			}
		}

		public override void DrawStats(int setId)
		{
			// The grid is cleared first, so a locked set or one with no tried data ends with no
			// rows.
			GameObjectUtils.ClearChildren(data.paramsGrid.gameObject);

			if (mIsLocked)
				return;

			TryedItems tryedItems = User.instance.tryedItemsFasade.GetTryedSetData(setId);
			if (tryedItems == null)
				return;

			DrawExpBonus(tryedItems);
			DrawKICBonus(tryedItems);
			DrawEnergyBonus(tryedItems);
			data.paramsGrid.Reposition();
		}

		public override void UpdateView(List<Item> items, BotDrawerData mUserItems )
		{
		}		

		protected override void DrawBaseUIItems(int unlockLevel, bool isLocked) 
		{
			data.buyAllButton.SetActive(false);
			data.leftArrow.SetActive(false);
			
			if (isLocked)
			{
				lockSection.SetActive(true);
				// Label reads the level, a space, then the localized word.
				lockLabel.text = unlockLevel + " " + FCLocalization.instance.GetStr("ET_LEVEL");
				slotCollider.enabled = false;
			}
			else
			{
				lockSection.SetActive(false);
				slotCollider.enabled = true;
			}
		}	

		public override void Close()
		{
			lockSection.SetActive(false);
			data.botDrawer.CancelWaitForDrawingEnd();
			RestoreShaders();
		}


		protected override void OnUpdateSizeFinish()
		{
			// Runs only when the width tween actually reached the target, then empties and hides
			// the shared slot container.
			if( data.widthTweener.value == targetWidth )
			{
				data.slotContainer.ClearSlots();
				data.slotContainer.gameObject.SetActive(false);
			}
		}	


		public override void Disable()
		{
			base.Disable();
			// Hides the bot after the base class has closed the view and snapped the width.
			data.botDrawer.Hide();
		}

		public override void OnAnimationEnd() { }
	}


}
