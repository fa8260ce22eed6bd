/*
 * Draws the lock overlay on a shop slot. Init must run first, because it records the shop icon's
 * width as the maximum. UpdateBuyStateLock only switches parts on and hides nothing when neither
 * case applies. UpdateOrganShopLock clears the overlay through HideLockLabels when the item is not
 * locked.
 */
using UnityEngine;

namespace Slots
{
	public class ShopSlotLock : MonoBehaviour
	{
		public GameObject lockSprite;
		public GameObject lockSprite2;
		public UILabel lockLabel;
		public UISprite lockShopIcon;
		public GameObject LockTint;
		
		private int mLockShopIconMaxWidth;
		
		public void Init()
		{
			mLockShopIconMaxWidth = lockShopIcon.width;
		}
		
		public void UpdateBuyStateLock(ShopSlotData data)
		{
			// A shop that isn't unlocked takes priority over the level lock; the icon shows which
			// shop the item belongs to.
			if(!data.IsUnlockedInShop())
			{
				LockTint.SetActive(true);
				lockSprite.SetActive(true);
				lockShopIcon.gameObject.SetActive(true);
				lockShopIcon.spriteName = Settings.SHOP_ICONS_NAMES[data.item.GetShopId()];
				lockShopIcon.MakePixelPerfect();
				// Scales an oversized icon down while keeping its aspect. Example: max 100,
				// pixel-perfect 200x80 gives height 100/200*80 = 40 and width 100.
				if (lockShopIcon.width > mLockShopIconMaxWidth)
				{
					lockShopIcon.height = (int)((float)mLockShopIconMaxWidth/(float)lockShopIcon.width*(float)lockShopIcon.height);
					lockShopIcon.width = mLockShopIconMaxWidth;
				}
			}
			else if(data.IsLocked() && !data.item.isGolden())
			{
				LockTint.SetActive(true);
				lockSprite.SetActive(true);
				lockSprite2.SetActive(true);
				lockLabel.gameObject.SetActive(true);
				// Builds text such as the item level, a space, then the localized level word.
				lockLabel.text = string.Empty + data.item.level + " " + Singleton<FCLocalization>.instance.GetStr("ET_LEVEL");
			}
		}
		
		public void UpdateOrganShopLock(ShopSlotData data)
		{
			if (data.IsLocked() && !data.item.isGolden())
			{
				LockTint.SetActive(true);
				lockSprite.SetActive(true);
				lockSprite2.SetActive(true);
				lockLabel.gameObject.SetActive(true);
				lockLabel.text = string.Empty + data.item.level + " " + Singleton<FCLocalization>.instance.GetStr("ET_LEVEL");
			}
			else 
			{
				HideLockLabels();
			}
		}
		
		public void HideLockLabels()
		{
			LockTint.SetActive(false);
			lockSprite.SetActive(false);
			lockSprite2.SetActive(false);
			lockLabel.gameObject.SetActive(false);
			lockShopIcon.gameObject.SetActive(false);
		}
	}
}
