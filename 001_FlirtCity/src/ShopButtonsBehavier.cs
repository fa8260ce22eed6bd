/*
 * Lets the navigation stack ask the shop before popping it: WillPop runs the close callback,
 * ShouldPop reports the answer, and DidPop resets it.
 */
using System;
using FlirtCity.Navigation;
using UnityEngine;

public class ShopButtonsBehavier : MonoBehaviour, IPushableViewController
{
    private Func<bool> mTryCloseShop;
    private bool mShouldPop = true;

    public void Init(Func<bool> tryCloseShop)
    {
        mTryCloseShop = tryCloseShop;
    }

    public void ExitShop()
    {
        Singleton<SceneTeleporter>.instance.TryDismissActiveScene();
    }

    public void WillPopCurrensScene()
    {
        // A callback returning true blocks this pop; one returning false allows it.
        mShouldPop = !mTryCloseShop();
    }

    public bool ShouldPopCurrentScene()
    {
        return mShouldPop;
    }

    public void DidPopCurrensScene()
    {
        mShouldPop = true;
    }

    private void ToBank(GameObject go)
    {
        Singleton<SceneTeleporter>.instance.GoByShortcut("BuffShop/gold");
    }
}
