/*
 * A slot that offers energy for watching an ad: Init stores the click callback, draws the advert
 * icon and shows the energy amount, and the button passes its own transform to that callback.
 */
using calc;
using System;
using UnityEngine;


public class EnergyAdSlot : MonoBehaviour
{
    public UILabel energyAmountLabel;
    public tk2dSprite icon;
    public Transform buttonTransf;

    Action<Transform> mOnBtnClick;

    public void Init(Action<Transform> onBtnClick, int showId)
    {
        mOnBtnClick = onBtnClick;

        var advertIconName = "icon_to_advert";
        CollectionManager.DrawImage(icon, advertIconName);

        // showId is one-based: showId 1 reads Settings.showEnergyCost[0].
        energyAmountLabel.text = "+" + Settings.showEnergyCost[showId - 1];
    }

    public void OnButtonClick()
    {
        mOnBtnClick.Call(buttonTransf);
    }
}
