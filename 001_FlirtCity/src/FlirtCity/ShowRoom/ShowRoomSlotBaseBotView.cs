/*
 * Base for the bot panel of a show-room slot, a width-animated view that draws a bot, lists its
 * stat bonuses and sets its own buttons. Subclasses draw the bot, fill the stats and lay out the
 * buttons. SetItems is the single entry point and runs these steps in a fixed order before
 * resizing. Every stat row is made by AddParam as a child of the shared params grid. The
 * Draw*Bonus helpers turn tried-item numbers into those rows.
 */
using System.Text;
using Slots;
using System.Collections.Generic;
using ItemsTrySystem;
using UnityEngine;

namespace FlirtCity.ShowRoom
{
	public abstract class ShowRoomSlotBaseBotView: MonoBehaviour
	{
		public ShowRoomSlotBotViewData data;
		public int targetWidth;

		/// <summary>
		/// Becomes true on the first non-empty SetItems, so the tweener callback is registered only
		/// once.
		/// </summary>
		bool mInited = false;

		public abstract void UpdateView( List<Item> items, BotDrawerData mUserItems );
		public abstract void Close();
		public abstract void OnAnimationEnd();
		protected abstract void DrawBot(List<Item> items, BotDrawerData mUserItems, bool isLocked);
		public abstract void DrawStats(int setId);
		protected abstract void DrawBaseUIItems(int unlockLevel, bool isLocked);

		protected abstract void OnUpdateSizeFinish();

		void Init()
		{
			mInited = true;
			data.widthTweener.AddOnFinished( OnUpdateSizeFinish );
		}

		public void SetItems(List<Item> items, BotDrawerData mUserItems, int unlockLevel, bool isLocked)
		{
			// Empty input leaves the view untouched, since DrawStats needs items[0].
			if(items.Count == 0)
			{
				return;
			}
			if( !mInited )
			{
				Init();
			}
			// Order matters: bot, stats from the first item's set, base UI, resize, then the
			// subclass's UpdateView.
			DrawBot( items, mUserItems, isLocked);
			DrawStats( items[0].setId );		
			DrawBaseUIItems(unlockLevel, isLocked);
			UpdateSize();

			UpdateView(items, mUserItems );
		}

		protected void UpdateSize()
		{
			// Skips when the width already equals targetWidth, so the finish callback runs only
			// after a real resize.
			if( targetWidth == data.widthTweener.value )
			{
				return;
			}
			data.widthTweener.SetStartToCurrentValue();
			data.widthTweener.to = targetWidth;
			data.widthTweener.ResetToBeginning();
			data.widthTweener.PlayForward();
		}

		public virtual void Disable()
		{
			Close();
			data.widthTweener.enabled = false;
			// The tweener is stopped, so the width is set directly and the finish handler is
			// called by hand.
			data.widthTweener.GetComponent<UIWidget>().width = targetWidth;
			OnUpdateSizeFinish();
		}

		protected void AddParam(string icon, string value)
		{
			ItemDialogParam param = GameObjectUtils.AddChild<ItemDialogParam>(data.paramsGrid.gameObject, data.paramPrefab, false, false);
			param.Show(icon, value, true);
		}

		protected void DrawKICBonus(TryedItems tryedItems)
		{
			string icon;
			string outputText;

			string[] iconsStr = {"liter-K_phone", "liter-I_phone", "liter-C_phone"};
			// Each nonzero skill is shown with the icon at the same index, with a "+" before
			// positive values: 3 gives "+3", and -2 keeps its own sign as "-2".
			for (int i = 0; i < tryedItems.tryedSkills.Length; i++)
				if (tryedItems.tryedSkills[i] != 0)
				{
					icon = iconsStr[i];
					
					outputText = (tryedItems.tryedSkills[i] > 0 ? "+" : string.Empty) + tryedItems.tryedSkills[i];
					
					AddParam(icon, outputText);
				}
		}
		
		protected void DrawEnergyBonus(TryedItems tryedItems)
		{
			if (tryedItems.tryedEnergy != 0)
			{
				string icon = "MaxEnergy";
				string outputText = (tryedItems.tryedEnergy > 0 ? "+" : string.Empty) + tryedItems.tryedEnergy.ToString();
				AddParam(icon, outputText);
			}
		}

		protected void DrawExpBonus(TryedItems tryedItems)
		{
			// Runs twice, adding the same percent text once with each icon. Example:
			// tryedProfitBonus 20 with the user's profitBonus 120 shows nothing, while with 110 it
			// shows "+20%" two times.
			for(int pos = 0; pos < 2; pos++)
			{
				if( tryedItems.tryedProfitBonus > 0 && tryedItems.tryedProfitBonus+100 != Singleton<User>.instance.profitBonus )
				{
					string icon = pos == 0 ?  "heart-purple_phone" : "coin_silver_phone";
					
					StringBuilder sb = new StringBuilder(FCLocalization.instance.GetStr("ET_PROFIT_BONUS"));
					
					string strTemp = "+" + tryedItems.tryedProfitBonus + "%";

					sb.Replace("#PROFIT", strTemp);

					string outputText = sb.ToString();

					AddParam(icon, outputText);
				}
			}
		}
	}

}
