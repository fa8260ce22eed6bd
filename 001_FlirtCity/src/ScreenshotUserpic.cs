/*
 * Loads one player's photo and name for the screenshot. It raises OnFinish once, either when the
 * photo load completes or after a five-second timeout that falls back to the default photo.
 */
using System;
using UnityEngine;

public class ScreenshotUserpic : MonoBehaviour
{
    const float LOAD_TIMEOUT = 5.0f;

    public event Action OnFinish;

    public UILabel bottomLabel;
    public PhotoLoader photoLoader;

    bool mInProgress;

    public void OnLoadFinish()
    {
        Timer.instance.Remove(OnTimeout);
        // Whichever of load completion or timeout comes first raises OnFinish, and the flag turns
        // the later one into a no-op.
        if(mInProgress)
        {
            OnFinish.Call();
        }
        mInProgress = false;
    }

    public void SetPlayerData(Player player)
    {
        if(player != null)
        {
            mInProgress = true;
            Timer.instance.AddDelayCall(OnTimeout, LOAD_TIMEOUT);
            photoLoader.LoadPhoto(player.photoUrl, player.sex ? 0 : 1, OnLoadFinish);
            bottomLabel.text = player.name;
        }
    }

    void OnTimeout()
    {
        photoLoader.ShowDefaultPhoto();
        OnLoadFinish();
    }
}
