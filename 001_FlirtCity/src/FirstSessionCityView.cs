/*
 * Instantiates the city prefab, finds the tagged CameraScroller and disables the UICamera on its
 * movable camera. It then raises OnViewReady synchronously inside Init, so listeners must
 * subscribe before calling Init.
 */
using System;
using UnityEngine;

public class FirstSessionCityView : IDisposable
{
    private const string SCROLLER_TAG = "CameraScroller";

    public event System.Action OnViewReady;

    private CameraScroller mScroller;

    public void Init(UnityEngine.GameObject cityViewPrefab)
    {
        GameObject.Instantiate(cityViewPrefab);

        mScroller = GameObjectUtils.GetObjectWithTag<CameraScroller>(SCROLLER_TAG);
        UICamera cam = mScroller.movableCamera.GetComponent<UICamera>();
        cam.enabled = false;

        SaveCalls.Call(OnViewReady);
    }


    public void Dispose()
    {

    }
}
