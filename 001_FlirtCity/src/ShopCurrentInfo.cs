/*
 * Shows the item tried last with its price, and what all tried items change in the player's
 * skills. OnItemTry and OnItemUntry set the item and redraw; Init must run first, because
 * UpdateData asks the presenter about ownership.
 */
using ItemsTrySystem;
using UnityEngine;

/// <summary>
/// Beside the character in a shop: the item tried last, with its price, and what the tried items
/// change in the player's skills.
/// </summary>
public class ShopCurrentInfo : MonoBehaviour
{
	public GameObject itemSection;
	public UILabel nameLabel;
	public UILabel priceLabel;
	public UISprite currencyIcon;
	public UILabel[] skillDiffLabels;

	private ShopPresenter mPresenter;
	private Item mItem;

	public void Init(ShopPresenter presenter)
	{
		mPresenter = presenter;
		mItem = null;
		UpdateData();
	}

	public void OnItemTry(Item item)
	{
		mItem = item;
		UpdateData();
	}

	public void OnItemUntry()
	{
		mItem = null;
		UpdateData();
	}

	public void UpdateData()
	{
		// An item the player owns hides the price section.
		bool showItem = mItem != null && !mPresenter.IsOwn(mItem);
		itemSection.SetActive(showItem);
		if (showItem)
		{
			nameLabel.text = mItem.label;
			int silver;
			int gold;
			mItem.GetPrice(out silver, out gold);
			// Any gold price wins: gold 0 and silver 150 shows "150" with the silver icon.
			bool isGold = gold > 0;
			priceLabel.text = (isGold ? gold : silver).ToString();
			currencyIcon.spriteName = UserResource.GetResourceIcon(isGold ? UserResource.EType.Gold : UserResource.EType.Silver);
		}

		TryedItems tried = Singleton<User>.instance.tryedItems;
		// Only as many labels as both arrays have are updated.
		for (int i = 0; i < skillDiffLabels.Length && i < tried.tryedSkills.Length; i++)
		{
			int diff = tried.tryedSkills[i];
			skillDiffLabels[i].gameObject.SetActive(diff != 0);
			// A zero difference hides its label; e.g. 3 shows "+3" and -2 shows "-2".
			skillDiffLabels[i].text = diff > 0 ? "+" + diff : diff.ToString();
		}
	}
}
