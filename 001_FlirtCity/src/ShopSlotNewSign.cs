/*
 * Show creates the prefab as a child on its first call, then only toggles it. Hide before any Show
 * does nothing, and IsActive is false until shown.
 */
using UnityEngine;

public class ShopSlotNewSign : MonoBehaviour
{
	public GameObject prefab;
	
	private GameObject mContentInstance;

	public void Show()
	{
		if (mContentInstance == null)
		{
			mContentInstance = GameObjectUtils.AddChild(gameObject, prefab, true, false);
		}
		mContentInstance.SetActive(true);
	}

	public void Hide()
	{
		if (mContentInstance != null)
		{
			mContentInstance.SetActive(false);
		}
	}

	public bool IsActive()
	{
		return mContentInstance != null && mContentInstance.activeSelf;
	}
}
