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

		public void OnBuyClick()
		{
			if (mCard == null)
				return;
			SingletonBehaviour<BankBehavior>.instance.BuyProduct(mCard.id, PurchaseData.ESourceName.bank, mCard.GetBuyingResources());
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
