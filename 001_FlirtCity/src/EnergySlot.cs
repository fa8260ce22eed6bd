/*
 * Energy-item slot that swaps between a golden and a plain title, keeps its button layout fixed,
 * and shows either Use or Buy depending on whether the user already holds the item.
 */
using calc;
using UnityEngine;


public class EnergySlot : BuffSlot
{
    public UILabel goldTitle;
    public GameObject goldView;

    protected override void UpdateTitle (string title)
    {
        // Golden items show the gold view and gold title and hide the plain title, and plain items
        // do the opposite, so exactly one title is visible.
        if (mItem.golden)
        {
            goldView.SetActive(true);
            Title.gameObject.SetActive(false);
            goldTitle.gameObject.SetActive(true);
            goldTitle.text = title;
        }
        else
        {
            goldView.SetActive(false);
            Title.gameObject.SetActive(true);
            goldTitle.gameObject.SetActive(false);
            Title.text = title;
        }
    }

    protected override void UpdateButtonsPosition() {}

    protected override void UpdateButtonsVisability()
    {
        // Any stored copy, e.g. a count of 1, shows Use and hides Buy; a count of 0 does the
        // opposite.
        int itemsCount = Singleton<User>.instance.GetStorageItemAmmoByItem(mItem);
        if (itemsCount > 0)
        {
            buyButton.gameObject.SetActive(false);
            UseButton.gameObject.SetActive(true);
        }
        else
        {
            buyButton.gameObject.SetActive(true);
            UseButton.gameObject.SetActive(false);
        }
    }

    protected override void PlayBuyFX ()
    {
        // Buying plays the same effect as using.
        PlayUseFX();
    }
}
