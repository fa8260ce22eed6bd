/*
 * Shows or hides a "to shop" child. The prefab is instantiated under this object on the first Show
 * and only toggled afterwards.
 */
using UnityEngine;

public class ShopSlotToShopView : MonoBehaviour
{
	public GameObject toShopContentPrefab;

	private GameObject mToShopContentInstance;
	
	public void Show()
	{
		if (mToShopContentInstance == null)
		{
            mToShopContentInstance = GameObjectUtils.AddChild(gameObject, toShopContentPrefab, true, true);
		}
		mToShopContentInstance.SetActive(true);
	}

	public void Hide()
	{
		if (mToShopContentInstance != null)
		{
			mToShopContentInstance.SetActive(false);
		}
	}
}
