using System.Collections.Generic;
using Slots;
using UnityEngine;

namespace FlirtCity.ShowRoom
{
	/// <summary>
	/// One set of the show room: its title and owned-items hearts, and the bot wearing the set;
	/// the opened view (with the set's items) shows while the set is the active one.
	/// </summary>
	public class ShowRoomSlot : BaseSlotContent
	{
		public ShowRoomSlotMainView mainView;
		public ShowRoomSlotClosedBotView closedView;
		public ShowRoomSlotOpenedBotView openedView;

		ShowRoomSlotData mData;
		bool mOpened;
		bool mOpenedViewInited;

		public int setId
		{
			get { return mData == null ? 0 : mData.setId; }
		}

		public override void SetData(BaseSlotData data)
		{
			mData = data as ShowRoomSlotData;
			UpdateContent();
		}

		public override void UpdateContent()
		{
			if (mData == null)
				return;

			List<Item> items = mData.itemsData.items;
			bool isLocked = GetUnlockLevel() != -1;
			BotDrawerData userItems = new BotDrawerData(Singleton<User>.instance.playerData);

			int own = 0;
			for (int i = 0; i < items.Count; i++)
			{
				if (userItems.HasItem(items[i]))
					own++;
			}
			mainView.SetData(mData.setId, own, items.Count, isLocked);

			mOpened = !isLocked && mData.presenter.activeSetId == mData.setId;
			if (mOpened)
			{
				if (!mOpenedViewInited && mData.presenter.shopPresenter != null)
				{
					mOpenedViewInited = true;
					openedView.Init(mData.presenter.shopPresenter, mData.itemInfoDialog);
				}
				closedView.Close();
				closedView.gameObject.SetActive(false);
				openedView.gameObject.SetActive(true);
				openedView.SetItems(items, userItems, mData.itemsData.unlockLevel, isLocked);
			}
			else
			{
				openedView.gameObject.SetActive(false);
				closedView.gameObject.SetActive(true);
				closedView.SetItems(items, userItems, mData.itemsData.unlockLevel, isLocked);
			}
		}

		public override void DisableContent()
		{
			if (closedView != null)
				closedView.Disable();
		}

		/// <summary>
		/// A tap opens an unlocked set, or closes it when it is the open one.
		/// </summary>
		public void OnSlotClick()
		{
			if (mData == null || GetUnlockLevel() != -1)
				return;
			mData.presenter.SetActiveSet(mOpened ? -1 : mData.setId);
		}

		public float GetClosedWidht()
		{
			return closedView.targetWidth;
		}

		public float GetOpenedWidth()
		{
			return openedView.targetWidth;
		}

		/// <summary>
		/// -1 when the set is open to the player.
		/// </summary>
		public int GetUnlockLevel()
		{
			return mData == null ? -1 : mData.itemsData.unlockLevel;
		}

		public TweenWidth GetWidthTweener()
		{
			return (mOpened ? (ShowRoomSlotBaseBotView)openedView : closedView).data.widthTweener;
		}

		public void OnAnimationEnd()
		{
			if (mOpened)
				openedView.OnAnimationEnd();
			else
				closedView.OnAnimationEnd();
		}
	}
}
