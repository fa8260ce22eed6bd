/*
 * Sets up a slot's action button from ShopSlotData. Each call first re-activates and re-enables
 * the button, so a hide or disable from an earlier call does not stick. Tutorial always shows put
 * on or take off. Buy, TryOn and Review show the own-button or the buy-button depending on isOwn.
 * Sell enables the button only for owned, non-free items, and any other state hides it.
 */
using UnityEngine;

namespace Slots
{
    public class ShopSlotButton : MonoBehaviour
	{
		const string BACK_NAME_GOLD = "ButtonPurple";
		const string BACK_NAME_SILVER = "ButtonGreen";
		const string BACK_NAME_SELL = "ButtonGreen";
		const string BACK_NAME_OWN = "ButtonBlue";
		
		public UIButton button;
		public ShopSlotIconLabel iconLabel;
		
		public void UpdateView(ShopSlotData data)
		{
			gameObject.SetActive(true);
			button.isEnabled = true;
			switch (data.state)
			{
				case ShopPresenter.EState.Tutorial:
					ShowOwnButton(data);
					break;
					
				case ShopPresenter.EState.Buy:
				case ShopPresenter.EState.TryOn:
				case ShopPresenter.EState.Review:
					if (data.isOwn)
					{
						ShowOwnButton(data);
					}
					else
					{
						ShowBuyButton(data);
					}
					break;
					
				case ShopPresenter.EState.Sell:
					iconLabel.ShowOnlyButtonLabel("ET_SELL");
					button.normalSprite = BACK_NAME_SELL;
					button.isEnabled = (data.isOwn && !data.item.isFree);
					break;

				default:
					gameObject.SetActive(false);
					break;
			}
		}
		
		/// <summary>
		/// Starts from the silver background; only gold items switch to purple. A slot that is
		/// locked, or whose shop isn't unlocked, shows the short unlock label instead of a price.
		/// </summary>
		void ShowBuyButton(ShopSlotData data)
		{
			button.normalSprite = BACK_NAME_SILVER;
			if (!data.IsLocked() && data.IsUnlockedInShop())
			{
				if (data.item.isFree)
				{
					iconLabel.ShowOnlyButtonLabel("ET_FREE");
				}
				else if (data.item.isGolden())
				{
					iconLabel.SetValue(data.item.goldPrice.ToString(), true);
					button.normalSprite = BACK_NAME_GOLD;
				}
				else
				{
					iconLabel.SetValue(data.item.silverPrice.ToString(), false);
				}
			}
			else
			{
				iconLabel.ShowOnlyButtonLabel("ET_UNLOCK_SHORT");
			}
		}
		
		/// <summary>
		/// The label depends on whether the slot is selected: take off when worn, put on otherwise.
		/// </summary>
		void ShowOwnButton(ShopSlotData data)
		{
			if (data.isSelected)
			{
				iconLabel.ShowOnlyButtonLabel("ET_TAKE_OFF");
			}
			else
			{
				iconLabel.ShowOnlyButtonLabel("ET_PUT_ON");
			}
			
			button.normalSprite = BACK_NAME_OWN;
		}
	}
}
