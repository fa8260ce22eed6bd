using UnityEngine;

namespace Bank.View
{
	/// <summary>
	/// One card of the bank: its value and price, bought through the bank on click.
	/// </summary>
	public class BankSlot : MonoBehaviour
	{
		public UILabel valueLabel;
		public UILabel priceLabel;
		public GameObject buyButton;

		BankCard mCard;

		public bool isFree
		{
			get { return mCard == null; }
		}

		public void SetData(BankCard card)
		{
			mCard = card;
			if (card == null)
				return;
			if (valueLabel != null)
				valueLabel.text = card.finalValue;
			if (priceLabel != null)
				priceLabel.text = string.IsNullOrEmpty(card.realPrice) ? card.systemPrice.ToString() : card.realPrice;
		}

		/// <summary>
		/// A real-money card goes to the store; any other is exchanged for its price in gold
		/// (exchangeReal), after the user's money check.
		/// </summary>
		public void OnBuyClick()
		{
			if (mCard == null)
				return;
			if (mCard.isRealMoney)
			{
				SingletonBehaviour<BankBehavior>.instance.BuyProduct(mCard.id, PurchaseData.ESourceName.bank, mCard.GetBuyingResources());
				return;
			}
			RequestFormat request = new RequestFormat(RequestBehaviour.Requests.exchangeReal, new object[] { mCard.id });
			if (Singleton<User>.instance.CheckMoney(mCard.systemPrice, 0, request))
			{
				SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(null, request);
			}
		}

		/// <summary>
		/// The widget a hint points at: the buy button, or the slot itself.
		/// </summary>
		public GameObject GetWidgetToSelect()
		{
			return buyButton != null ? buyButton : gameObject;
		}
	}
}
