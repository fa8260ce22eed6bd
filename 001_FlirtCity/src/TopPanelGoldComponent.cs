/*
 * Gold top-panel value, read from User.instance.gold; clicking it opens the gold section of the
 * buff shop.
 */
using UnityEngine;

public class TopPanelGoldComponent : TopPanelOneValueComponent
{
    public void OnClick()
    {
        SceneTeleporter.instance.GoByShortcut("BuffShop/gold");
    }

    protected override UserResource.EType getType()
    {
        return UserResource.EType.Gold;
    }

    protected override int getRealValue()
    {
        return User.instance.gold;
    }

}
