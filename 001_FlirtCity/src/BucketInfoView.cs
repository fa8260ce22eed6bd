/*
 * Connects a bucket display to a shop presenter: when bucket info is enabled, bucket presses go to
 * the caller's callback, and in wardrobe mode an added on/off switch drives the presenter's sell
 * mode.
 */
using System;
using UnityEngine;

public class BucketInfoView : MonoBehaviour {
    public OnOffSwitch SwitchPrefab;
    public BucketInfo bucketInfo;
    
    private Action mOnBucketClick;
    private WardrobeShopPresenter mShopPresenter;
    private OnOffSwitch mOnOffSwitch;
    
    public void Init(ShopPresenter shopPresenter, Action bucketClick)
    {
        if (shopPresenter.showBucketInfo)
        {
            mOnBucketClick = bucketClick;
            mShopPresenter = shopPresenter as WardrobeShopPresenter;

            if (shopPresenter.wardrobeMode)
            {
                ToWardrobeMode();

                // Must follow ToWardrobeMode, which creates mOnOffSwitch.
                mOnOffSwitch.OnStateSwitched += this.ToggleSellMode;
            }
            else
            {
                bucketInfo.Init(false);
            }

            bucketInfo.OnBucketPress += mOnBucketClick;
        }
    }

    private void ToggleSellMode(bool value)
    {
        mShopPresenter.ToggleSellMode(value);
    }

    private void OnDestroy()
    {      
        // Undoes the subscription from Init; if Init skipped it, the stored callback is null and
        // removal does nothing.
        bucketInfo.OnBucketPress -= mOnBucketClick;
    }

    public void ToWardrobeMode()
    {
        bucketInfo.Init(true);
        mOnOffSwitch = bucketInfo.AddWardrobeSwitch(SwitchPrefab);
    }
}
