/*
 * Switches between two modes: a coin icon with a value, or a single localized label. The icon is
 * optional and null-checked; iconLabel and singleLabel must be assigned.
 */
using UnityEngine;

namespace Slots
{
	public class ShopSlotIconLabel : MonoBehaviour
	{
		public UISprite icon;
		public UILabel iconLabel;
		public UILabel singleLabel;
		
		public void SetValue(string text, bool goldPrice)
		{
			SetVisibility(true);
			if (icon != null)
			{
				icon.spriteName = goldPrice ? "coin_gold_phone" : "coin_silver_phone";
			}
			
			iconLabel.text = text;
		}
		
		public void ShowOnlyButtonLabel(string locTag)
		{
			SetVisibility(false);
			singleLabel.text = Singleton<FCLocalization>.instance.GetStr(locTag);
		}
		
		/// <summary>
		/// The two labels always get opposite states: iconLabel shows in icon mode, singleLabel
		/// otherwise.
		/// </summary>
		void SetVisibility(bool isIconMode)
		{
			if (icon != null)
			{
				icon.gameObject.SetActive(isIconMode);
			}
			iconLabel.gameObject.SetActive(isIconMode);
			singleLabel.gameObject.SetActive(!isIconMode);
		}
	}
}
