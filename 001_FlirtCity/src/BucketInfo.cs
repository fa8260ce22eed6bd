/*
 * Shows the total silver and gold cost of tried-on items as "buy all" labels, and hides the whole
 * panel when both are zero. Init must run first. Outside wardrobe mode it subscribes to the user's
 * tried-items update event, so every change refreshes the labels. OnDestroy drops that
 * subscription.
 */
using System;
using ItemsTrySystem;
using UnityEngine;

public class BucketInfo : MonoBehaviour
{
	public GameObject	buyAllSilverSprite;
	public GameObject	buyAllGoldSprite;
	
	public UILabel		buyAllSilverLabel;
	public UILabel		buyAllGoldLabel;

	public GameObject	switchParent;

	public GameObject	buyParent;

	private bool		mIsWardrobe;
	
	private int			mSilver;
	private int			mGold;

	public event Action OnBucketPress;

	public void Init(bool wardrobe = false)
	{
		// This runs before mIsWardrobe is reassigned, so it unsubscribes according to the previous
		// mode and a repeated Init never leaves two subscriptions.
		CleanupCallbacks();

		mIsWardrobe = wardrobe;
		gameObject.SetActive(true);

		if (!mIsWardrobe)
		{
			Singleton<User>.instance.tryedItems.OnUpdate += UpdateBucketInfo;
			
			UpdateBucketInfo();
		} 
		else
		{
			// Wardrobe mode never reads costs, so IsEmpty keeps reporting the last cached values.
			buyParent.SetActive(false);
		}
	}

	public OnOffSwitch AddWardrobeSwitch(OnOffSwitch switchPrefab)
	{
		return GameObjectUtils.AddChild<OnOffSwitch>(switchParent, switchPrefab, true, false);
	}

	void OnDestroy()
	{
		CleanupCallbacks();		
	}

	private void CleanupCallbacks()
	{
		if (!mIsWardrobe) {
			Singleton<User>.instance.tryedItems.OnUpdate -= UpdateBucketInfo;
		}
	}

	private void UpdateBucketInfo()
	{
		TryedItems tryedItems = Singleton<User>.instance.tryedItems;

		mSilver = tryedItems.tryedCostSilver;
		mGold = tryedItems.tryedCostGold;

		if (mSilver > 0)
		{
			buyAllSilverSprite.SetActive(true);
			buyAllSilverLabel.gameObject.SetActive(true);
			buyAllSilverLabel.text = ""+mSilver;
		}
		else
		{
			buyAllSilverSprite.SetActive(false);
			buyAllSilverLabel.gameObject.SetActive(false);
		}

		if (mGold > 0)
		{
			buyAllGoldSprite.SetActive(true);
			buyAllGoldLabel.gameObject.SetActive(true);
			buyAllGoldLabel.text = ""+mGold;
		}
		else
		{
			buyAllGoldSprite.SetActive(false);
			buyAllGoldLabel.gameObject.SetActive(false);
		}

		// Example: silver 0 and gold 30 shows only the gold label, while 0 and 0 deactivates the
		// panel until the next update.
		if (mSilver == 0 && mGold == 0)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	public void ToBucket()
	{
		SaveCalls.Call(OnBucketPress);	
	}

	public bool IsEmpty()
	{
		return (mSilver == 0) && (mGold == 0);
	}
}
