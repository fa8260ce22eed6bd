/*
 * Captures a picture of the male and female player views with a dedicated camera once both bot
 * drawers and both userpics have finished loading. SetPlayers starts a countdown of four readiness
 * signals: two come from the drawers' onLoaded, or from an immediate call when a drawer is already
 * loaded, and two from the userpics' OnFinish. TakeScreenshot records the request and its
 * callback. The capture is handed to EventDispatcher when the count reaches zero while a request
 * is pending, or right away if the count is already zero. The callback receives the captured bytes
 * at most once, and ClearScreenshotCallback drops it.
 */
using UnityEngine;
using Utils;
using botDrawerSystem;

using Models;

public class ScreenshotMaker : MonoBehaviour
{
    public Camera cameraForScreenshot;
    public ScreenshotUserpic malePic, femalePic;
    public tk2dSprite back1Sprite, back2Sprite;

    PlayerBotDrawer mMaleDrawer;
    PlayerBotDrawer mFemaleDrawer;

    int mProgressCounter;
    bool mWaitForScreen;
    System.Action<byte[]> mOnScreenshotIsMade;

    public void SetPlayers(PlayerBotDrawer male, PlayerBotDrawer female)
    {
        // Four signals are expected, one per bot drawer and one per userpic, and each call to
        // DecreaseProgressCounter removes one.
        mProgressCounter = 4;
        SetBotDrawerRef(ref mMaleDrawer, male);
        SetBotDrawerRef(ref mFemaleDrawer, female);

        malePic.SetPlayerData(male.bindedPlayer);
        femalePic.SetPlayerData(female.bindedPlayer);
    }

    public void TakeScreenshot(System.Action<byte[]> onComplete)
    {
        // The flag lets DecreaseProgressCounter start the capture later while loading is still
        // under way. For example, with the counter at 1, the last picture finishing brings it to 0
        // and triggers the capture.
        mWaitForScreen = true;
        mOnScreenshotIsMade = onComplete;
        if(mProgressCounter == 0)
        {
            EventDispatcher.instance.AddSingleCall(ScreenCapture, false);
        }
    }

    public void ClearScreenshotCallback()
    {
        mOnScreenshotIsMade = null;
    }

    public void SetBackground(string spriteName1, string spriteName2)
    {
        CollectionManager.DrawImage(back1Sprite, spriteName1);
        CollectionManager.DrawImage(back2Sprite, spriteName2);
    }

    /// <summary>
    /// A drawer that is still loading counts down when its onLoaded fires, and one that is already
    /// loaded counts down here at once.
    /// </summary>
    void SetBotDrawerRef(ref PlayerBotDrawer botDrawer, PlayerBotDrawer newValue)
    {
        botDrawer = newValue;
        if(botDrawer.inProgress)
        {
            botDrawer.onLoaded += OnBotLoaded;
        }
        else
        {
            OnBotLoaded(botDrawer);
        }
    }

    void Awake()
    {
        malePic.OnFinish += OnPicLoaded;
        femalePic.OnFinish += OnPicLoaded;
    }

    void OnDestroy()
    {
        if(mMaleDrawer != null)
        {
            mMaleDrawer.onLoaded -= OnBotLoaded;
            mMaleDrawer = null;
        }
        if(mFemaleDrawer != null)
        {
            mFemaleDrawer.onLoaded -= OnBotLoaded;
            mFemaleDrawer = null;
        }
        malePic.OnFinish -= OnPicLoaded;
        femalePic.OnFinish -= OnPicLoaded;
    }

    void ScreenCapture()
    {
        mWaitForScreen = false;
        // The camera is rendered manually right before it is read, so the capture shows the scene
        // as it is now.
        cameraForScreenshot.Render();
        byte[] screenShot = Utils.ScreenshotMaker.ScreenCapture(cameraForScreenshot);
        SendScreenshot(screenShot);
    }

    void SendScreenshot(byte[] screenShot)
    {
        if(mOnScreenshotIsMade != null)
        {
            mOnScreenshotIsMade.Invoke(screenShot);
            // The callback is dropped after one use, so a later capture with no new TakeScreenshot
            // delivers nothing.
            ClearScreenshotCallback();
        }
    }

    void OnBotLoaded(ILoadable loadable)
    {
        DecreaseProgressCounter();
    }

    void OnPicLoaded()
    {
        DecreaseProgressCounter();
    }

    void DecreaseProgressCounter()
    {
        mProgressCounter--;
        if(mProgressCounter == 0 && mWaitForScreen)
        {
            EventDispatcher.instance.AddSingleCall(ScreenCapture, false);
        }
    }
}
