/*
 * Shows a collapsible list of skin colour slots whose background height tweens open and closed.
 * Init records the closed height, prepares the selection marker hidden, and in the OrganShopTut
 * state opens the list on one deferred call. UpdateSlots either refreshes the selection only or
 * rebuilds every slot from the presenter's skin tab content. Selecting a slot sends its local
 * position to the marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinColorView : BaseShopColorView
{
    public SkinColorSlot skinColorSlotPrefab;
    public UISprite backSprite;
    public TweenHeight backTween;
    public SkinColorSelect skinColorSelect;

    private bool mOpened;
    private int mStartHeight;

    private OrganShopPresenter mShopPresenter;

    public void Init(OrganShopPresenter shopPresenter)
    {
        mShopPresenter = shopPresenter;
        mStartHeight = backSprite.height;
        // A closed height under 90 is logged as an exception but still used.
        if (mStartHeight < 90)
        {
            Debug.LogException(new Exception("Wrong back hight in SkinColorView " + mStartHeight));
        }
        skinColorSelect.Init();
        backTween.AddOnFinished(OnTweenEnd);
        skinColorSelect.gameObject.SetActive(false);
        if (shopPresenter.GetState() == ShopPresenter.EState.OrganShopTut)
        {
            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(ToogleView);
        }
    }

    public override void UpdateSlots(bool onlySelection)
    {
        if (onlySelection)
        {
            UpdateSelect();
        }
        else
        {
            mSlots.Clear();
            slotsContainer.gameObject.ClearChildren();
            List<Item> items = mShopPresenter.GetSkinTabContent();
            foreach (Item item in items)
            {
                SkinColorSlot child = slotsContainer.gameObject.AddChild(skinColorSlotPrefab);
                child.name = item.id.ToString();
                child.Init(mShopPresenter);
                child.ShowItem(item, mShopPresenter.IsDisplayed(item));
                mSlots.Add(child);
            }
            slotsContainer.Reposition();
            UpdateSelect();
        }
    }

    public void ToogleView()
    {
        mOpened = !mOpened;
        int height;
        if (mOpened)
        {
            // The open height adds one truncated cell height per slot: start 90, cellHeight 60 and
            // 3 slots give 270.
            height = mStartHeight + (int)slotsContainer.cellHeight * mSlots.Count;
        }
        else
        {
            height = mStartHeight;
            // Closing hides the marker at once, while opening shows it only when the height tween
            // ends.
            skinColorSelect.gameObject.SetActive(false);
        }
        backTween.SetStartToCurrentValue();
        backTween.to = height;
        backTween.ResetToBeginning();
        backTween.PlayForward();
    }

    private void OnTweenEnd()
    {
        if (mOpened)
        {
            skinColorSelect.gameObject.SetActive(true);
        }
    }

    protected override void SelectSlot(BaseColorSlot slot)
    {
        skinColorSelect.SelectSlot(slot.transform.localPosition);
    }
}
