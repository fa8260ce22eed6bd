/*
 * Drives the win window's exit and sharing flow. A share click starts a viral post and also
 * requests a screenshot, which is saved and set as the post's custom picture. The post result,
 * successful or not, ends in Exit. Exit drops any pending screenshot and save callbacks, closes
 * the drop items, and plays the window's close animation once they report cleared.
 */
using UnityEngine;
using ADS;
using DropItems.Show;
using winSystem;
using DropItems;

public class WinShowWindowManager : MonoBehaviour
{
    public TVShowButtonBehavier buttonBehavier;
    public WinShowWindow winWindow;
    public DIWinWindowController dropItemsController;

    void Start()
    {
        winWindow.OnCloseBtn += Exit;
        winWindow.OnShareBtn += PostToFB;
        winWindow.OnWindowOpened += OnWindowOpened;
    }

    void OnDestroy()
    {
        winWindow.OnCloseBtn -= Exit;
        winWindow.OnShareBtn -= PostToFB;
        winWindow.OnWindowOpened -= OnWindowOpened;
    }

    void OnWindowOpened()
    {
        // The handler unsubscribes itself, so the drop items are shown only on the first opening.
        winWindow.OnWindowOpened -= OnWindowOpened;

        dropItemsController.Show();
        winWindow.UpdatePanels();
    }

    void Exit()
    {
        winWindow.screenMaker.ClearScreenshotCallback();
        Social.SNPhotoSaver.ClearCallback();
        dropItemsController.ItemsCleared += OnItemsCleared;
        dropItemsController.OnClose();
    }

    void OnItemsCleared()
    {
        winWindow.PlayCloseAnimation();
    }

    void PostToFB()
    {
        ViralsInfo.instance.SendViral(ViralsInfo.E_Viral_Type.win_show, ViralsInfo.E_Viral_Post_Type.PostImageDialog, OnImagePosted, true);
        winWindow.screenMaker.TakeScreenshot(OnScreenshotIsMade);
    }

    void OnScreenshotIsMade(byte[] pngImageData)
    {
        Social.SNPhotoSaver.Save(pngImageData, OnScreenshotSaved);
    }

    void OnScreenshotSaved(string picture)
    {
        ViralsInfo.instance.SetCustomPicture(picture);
    }

    void OnImagePosted(bool postedSuccessful)
    {
        if (postedSuccessful)
        {
            // The publish request is sent only for a successful post, but Exit runs either way.
            RequestBehaviour.instance.Send(RequestBehaviour.Requests.publishWinPhoto, null);
        }
        Exit();
    }
}
