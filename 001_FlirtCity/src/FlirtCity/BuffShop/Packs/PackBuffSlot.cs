/*
 * Shows one pack offer: title, icon, discount badge, old and new price, and up to five contained
 * items. SetData stores the presenter and item and builds all views. Buying goes through the
 * presenter, and the fly-out animation runs only when it returns true. A pack counts as real-money
 * only if it is marked so and the store reports a positive display price; otherwise the gold view
 * is used. The info button flips the card through BuffInfoAnimation, whose controller is shared by
 * the tab.
 */
using System;
using UnityEngine;


namespace FlirtCity.BuffShop.Packs
{
public class PackBuffSlot : MonoBehaviour
{
    /// <summary>
    /// Item rows beyond this are not built; an error is logged instead.
    /// </summary>
    const int MAX_SHOWED_ITEMS = 5;

    public UILabel titleLabel;
    public tk2dBaseSprite icon;

    public UILabel discountLabel;
    public GameObject discountCont;

    public Transform buyAnimationPosition;

    public BuffInfoAnimation infoAnimation;

    public PackBuffItemSlot itemSlotPrefab;
    public UIGrid itemSlotCont;

    public GameObject oldGoldCont;
    public UILabel oldGoldValue;
    public GameObject oldSilverCont;
    public UILabel oldSilverValue;
    
    public GameObject oldPricePlusView;
    
    public GameObject oldPriceRealView;
    public UILabel oldPriceRealValue;
    public UILabel newPriceRealValue;
    public UILabel newPriceGoldValue;
    public UISprite newPriceGoldIcon;
    public UITable newPriceTable;
    public UIGrid oldPriceGrid;

    public GameObject realPriceDecor;


    PackItem mItem;
    IPackBuffPresenter mPresenter;


    public void SetData(IPackBuffPresenter presenter, PackItem item, BuffInfoAnimationController infoAnimController)
    {
        mPresenter = presenter;
        mItem = item;

        CollectionManager.DrawImage(icon, mItem.name);
        titleLabel.text = mItem.label;

        // The controller is shared across the tab's slots so only one card shows its description
        // at a time.
        infoAnimation.SetController(infoAnimController);

        UpdateDiscountView();
        UpdatePriceView();
        UpdateItemsContent();
    }

    public void OnBuyButtonClick()
    {
        if (mPresenter == null && mItem == null)
            return;

        // For real-money packs the presenter starts the store purchase and returns false, so no
        // animation runs here.
        var buyResult = mPresenter.TryBuyPack(mItem);

        if (buyResult)
            RunBuyAnimation();
    }

    public void OnInfoButtonClick()
    {
        infoAnimation.RunSwitchAnimation();
    }



    void RunBuyAnimation()
    {
        // Nothing is animated for a pack with no items.
        var items = mItem.GetAllPackItems();
        if (items == null || items.Count == 0)
            return;

        // items
        TopPanelChangeAnimHelper.AnimItems(buyAnimationPosition, items, null);

        // green price
        TopPanelChangeAnimHelper.AnimItemPrice(buyAnimationPosition, mItem);
    }

    void UpdateDiscountView()
    {
        if (mItem.isValidDiscount)
        {
            discountCont.SetActive(true);

            if (mItem.isRealMoneyItem)
            {
                // Real-money packs show the stored discount rounded, e.g. 24.6 gives -25%.
                discountLabel.text = string.Format("-{0}%", Mathf.RoundToInt(mItem.discount));
            }
            else
            {
                // percents sale off = (old - new) * 100 / old
                int oldGoldPrice, oldSilverPrice;
                mItem.GetAllPackItemsPrice(out oldGoldPrice, out oldSilverPrice);
                // Compares the summed gold price of the contents with the pack's gold price:
                // contents 200 and pack 150 give (200-150)*100/200 = 25, shown as -25%.
                float discount = (oldGoldPrice - mItem.goldPrice) * 100f / oldGoldPrice;
                discountLabel.text = string.Format("-{0}%", Mathf.RoundToInt(discount));
            }
        }
        else
        {
            discountCont.SetActive(false);
        }
    }

    void UpdatePriceView()
    {
        bool isRealMoneyPack = mItem.isRealMoneyItem;
        var displayBankPrice = 0;

        // if have banking item
        if (isRealMoneyPack)
        {
            // A missing bank card yields 0, which the next check turns into the gold view.
            displayBankPrice = mPresenter.GetRealStoreDisplayPrice(mItem.bankCard);
        }

        if (displayBankPrice <= 0)
        {
            isRealMoneyPack = false;
        }

        // Each element is set for one mode here; the branches below then refine the old-price
        // parts.
        oldGoldCont.SetActive(!isRealMoneyPack);
        oldSilverCont.SetActive(!isRealMoneyPack);
        oldPricePlusView.SetActive(!isRealMoneyPack);

        oldPriceRealView.SetActive(isRealMoneyPack);
        newPriceRealValue.gameObject.SetActive(isRealMoneyPack);
        newPriceGoldIcon.gameObject.SetActive(!isRealMoneyPack);
        newPriceGoldValue.gameObject.SetActive(!isRealMoneyPack);

        realPriceDecor.SetActive(isRealMoneyPack);


        if (isRealMoneyPack)
        {
            // The old real price appears only with a valid discount.
            oldPriceRealView.SetActive(mItem.isValidDiscount);

            if (mItem.isValidDiscount)
            {
                // old_price * (100% - discount%) = displayBankPrice
                // old_price = displayBankPrice * 100 / (100% - discount%)

                int oldPrice = displayBankPrice * 100 / (100 - Mathf.RoundToInt(mItem.discount));
                oldPriceRealValue.text = StringUtils.ToDollarPrice(oldPrice);
            }

            newPriceRealValue.text = StringUtils.ToDollarPrice(displayBankPrice);
        }
        else
        {
            int oldGoldPrice, oldSilverPrice;
            mItem.GetAllPackItemsPrice(out oldGoldPrice, out oldSilverPrice);

            // A total of zero or less hides that currency; the plus sign stays only when both
            // totals are positive, e.g. gold 120 and silver 0 shows just 120.
            bool validGoldPrice = oldGoldPrice > 0;
            bool validSilverPrice = oldSilverPrice > 0;

            // if show banking price - hide plus
            if (!validGoldPrice || !validSilverPrice)
                oldPricePlusView.SetActive(false);

            oldGoldCont.SetActive(validGoldPrice);
            if (validGoldPrice)
                oldGoldValue.text = oldGoldPrice.ToString();

            oldSilverCont.SetActive(validSilverPrice);
            if (validSilverPrice)
                oldSilverValue.text = oldSilverPrice.ToString();

            // The new price shows only the pack's gold price.
            newPriceGoldValue.text = mItem.goldPrice.ToString();
        }

        // Relayout after the toggles above so hidden parts leave no gaps.
        newPriceTable.Reposition();
        oldPriceGrid.Reposition();
    }

    void UpdateItemsContent()
    {
        var itemsParent = itemSlotCont.gameObject;
        // Clears rows from an earlier SetData so they are not stacked.
        itemsParent.ClearChildren();

        // items
        var items = mItem.GetAllPackItems();
        var index = 0;
        // Each pair is an item and its count within the pack; the sixth and later pairs are
        // skipped.
        foreach (var itemPair in items)
        {
            if (index >= MAX_SHOWED_ITEMS)
            {
                Debug.LogError(string.Format("[PackBuffSlot] to many items: {0}, {1}", mItem.id, items.Count));
                break;
            }
            
            var itemSlot = itemsParent.AddChild(itemSlotPrefab);
            itemSlot.SetData(itemPair.Key, itemPair.Value);

            index++;
        }

        itemSlotCont.Reposition();
    }
}

}
