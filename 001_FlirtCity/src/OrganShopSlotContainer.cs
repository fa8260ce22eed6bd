/*
 * After the base Show builds the slots, takes the first slot whose data is selected and adds a
 * UICenterOnClick to it. After a 0.04-second timer, it invokes that component's non-public OnClick
 * by reflection to centre the list on the slot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Slots;
using UnityEngine;

public class OrganShopSlotContainer : ShopSlotContainer
{
    private UICenterOnClick centerOnClickInstance;

    public override void Show(List<BaseSlotData> data, Action onContentShowed)
    {
        base.Show(data, onContentShowed);
        for (int i = 0; i < mSlots.Count; i++)
        {
            ShopSlotData itemSlotData = mData[i] as ShopSlotData;
            if (itemSlotData.isSelected)
            {
                centerOnClickInstance = mSlots[i].gameObject.AddComponent<UICenterOnClick>();
                // Cancels any pending call so repeated Show calls schedule only one.
                Singleton<Timer>.instance.Remove(LunchAnimation);
                Singleton<Timer>.instance.AddDelayCall(LunchAnimation, 0.04f);
                return;
            }
        }
    }

    private void LunchAnimation()
    {
        Type type = centerOnClickInstance.GetType();
        MethodInfo method = type.GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
        method.Invoke(centerOnClickInstance, null);
    }
}
