/*
 * Shows the user's running special offer and subscribes the timer to the offer's updates until the
 * window's state is cleared. With no offer, or once time runs out on an offer not marked
 * displayAlways, the close is deferred to the dispatcher's LateUpdate through CloseIfOpen, which
 * skips a window already closed. A buy passes an anchor transform to the offer and closes the
 * window only on a successful result.
 */
using ActionEventNS;
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The running special offer: its title, goods, old and new price and time left. Buying goes
	/// through the offer (the bank for real money); a bought or expired offer closes the window.
	/// </summary>
	public class SpecialOfferWindow : BaseWindow
	{
		public UILabel titleLabel;
		public UILabel timerLabel;
		public UILabel oldPriceLabel;
		public UILabel priceLabel;
		public UILabel goodsLabel;
		public Transform buyAnimationPosition;

		SpecialOffer mOffer;

		public override EType windowType
		{
			get { return EType.SpecialOfferWindow; }
		}

		public SpecialOffer offer
		{
			get { return mOffer; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			mOffer = Singleton<User>.instance.actionEvents.GetActionEvent(ActionEvent.E_Type.SpecialOffer) as SpecialOffer;
			if (mOffer == null)
			{
				// This is a weak single call, so a scene change that clears weak calls also drops
				// this close.
				EventDispatcher.instance.AddSingleCall(CloseIfOpen, false);
				return;
			}

			mOffer.OnUpdate += UpdateTime;
			mOffer.OnActionShowed();

			if (titleLabel != null) titleLabel.text = mOffer.title;
			if (oldPriceLabel != null) oldPriceLabel.text = mOffer.fakePrice.ToString();
			if (priceLabel != null) priceLabel.text = mOffer.realPrice.ToString();
			if (goodsLabel != null)
			{
				UserResource[] goods = mOffer.GetGoods();
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				for (int i = 0; goods != null && i < goods.Length; i++)
				{
					if (i > 0) text.Append(", ");
					// Entries are separated by ", ", and an item shows "×" before its count, so an
					// item with delta 2 reads "Item ×2".
					text.Append(goods[i].type).Append(' ').Append(goods[i].type == UserResource.EType.Item ? "×" + goods[i].delta : goods[i].delta.ToString());
				}
				goodsLabel.text = text.ToString();
			}
			UpdateTime(mOffer.GetTime());
		}

		protected override void onClearState()
		{
			// Unsubscribing stops the offer's updates from reaching a window that no longer shows
			// it.
			if (mOffer != null)
				mOffer.OnUpdate -= UpdateTime;
			mOffer = null;
		}

		public void OnBuyClick()
		{
			if (mOffer != null)
				mOffer.BuySpecialOffer(buyAnimationPosition != null ? buyAnimationPosition : transform, OnBuyResult);
		}

		void OnBuyResult(bool success)
		{
			if (success)
				CloseIfOpen();
		}

		void CloseIfOpen()
		{
			if (!isClosed)
				Close();
		}

		void UpdateTime(int time)
		{
			if (timerLabel != null)
				timerLabel.text = Singleton<FCLocalization>.instance.LocalizeTime(time, true);
			// An expired offer closes the window after the current call.
			if (time < 1 && mOffer != null && !mOffer.displayAlways)
				EventDispatcher.instance.AddSingleCall(CloseIfOpen, false);
		}
	}
}
