/*
 * Slot content for super actions: it passes the item to CheatInfoParams and turns on the params
 * anchor only in the Storage state.
 */
using UnityEngine;

namespace FlirtCity.BuffShop
{
public class CheatSlotContent : BaseBuffSlotContent
{
    public CheatInfoParams cheatInfoParams;

    public UIAnchor paramsAnchor;

    public override void Init(Consumable data, Transform animContentParent, BuffSlot.E_State a_state)
    {
        base.Init(data, animContentParent, a_state);

        // data is expected to be a SuperAction; SetData reads its effect fields.
        var superAction = data as SuperAction;
        cheatInfoParams.SetData(superAction);
        if (a_state == BuffSlot.E_State.Storage)
            paramsAnchor.enabled = true;
    }
}

}
