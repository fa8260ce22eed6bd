/*
 * One row of a resource requirement list. ShowData stores the item and the required amount, then
 * draws the icon and the price. UpdateAmmo compares that amount with the player's storage, so it
 * depends on ShowData having run first. ClickButton passes the pressed button's transform and the
 * item to the callback given in ShowData.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace winSystem
{
	public class ResourceSlot : MonoBehaviour
	{
		public tk2dSprite icon;
		public UILabel ammoLabel;
		public UILabel costLabel;

		public GameObject checkSprite;
		public GameObject buyButton;

        public UISprite currencyIcon;   

		private Action<Transform, Item> onButtonClick;
		
		private Item item;

		int mNeedAmmo;

		public void ShowData(Item resource, int needAmmo, Action<Transform, Item> onButtonClickCallback)
		{
			item = resource;
			mNeedAmmo = needAmmo;

			// If there is no icon name and no parts, the item's name is used as the image key.
			if (StringUtils.IsEmptyOrZero (resource.resourse.icon) && resource.resourse.parts == null) {
				CollectionManager.DrawImage (icon, resource.name);
			} else {
				CollectionManager.DrawImage (icon, resource.resourse.icon);
			}
			
			UpdateAmmo();
			
            // A gold price above zero takes priority, and silver is shown otherwise.
            if (resource.goldPrice > 0)
            {
                this.currencyIcon.spriteName = "coin_gold_phone";
                this.costLabel.text = resource.goldPrice.ToString();
            }
            else
            {
                this.currencyIcon.spriteName = "coin_silver_phone";
                this.costLabel.text = resource.silverPrice.ToString();
            }
			onButtonClick = onButtonClickCallback;
		}

		public void UpdateAmmo()
		{
			int ammo = User.instance.GetStorageItemAmmoByItem (item);
			// Holding 2 of 5 shows "2/5" in red with the buy button. Holding 5 or more shows white
			// text with the check mark.
			if (ammo < mNeedAmmo) {
				ammoLabel.color = Color.red;
			}
			else
			{
				ammoLabel.color = Color.white;
			}
			ammoLabel.text = ammo + "/" + mNeedAmmo;
			checkSprite.SetActive (ammo >= mNeedAmmo);
			buyButton.SetActive (ammo < mNeedAmmo);
		}

		public void ClickButton(Transform buttonTrasf)
		{
			SaveCalls.Call (onButtonClick, buttonTrasf, item);
		}
	}
}
