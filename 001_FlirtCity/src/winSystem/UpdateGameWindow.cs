/*
 * Shows the update prompt. It clears the user's showUpdate flag and starts loading a picture from
 * the info's URL behind a loading indicator. It then builds one slot per string in the info and
 * writes the string into the slot's child named "Label". The later button is hidden when updateNow
 * is set, and neither the back button nor a scene unload closes the window.
 */
using UnityEngine;

namespace winSystem
{
    public class UpdateGameWindow : BaseWindow
    {
        public UITexture image;
        public GameObject slotPrefab;
        public UIGrid slotsContainer;
        public GameObject updateGameLaterButton;
        public GameObject loadingPoints;

        UpdateGameWindowInfo mWindowInfo;
        PhotoLoaderHelper mPhotoLoader;

        public override EType windowType
        {
            get
            {
                return EType.UpdateGameWindow;
            }
        }

        protected override void onShow(BaseWindowInfo info)
        {
            User.instance.showUpdate = false;
            mWindowInfo = info as UpdateGameWindowInfo;
            loadingPoints.SetActive(true);
            mPhotoLoader = new PhotoLoaderHelper(image, mWindowInfo.imgUrl, ImageLoadFinished);
            mPhotoLoader.StartLoading();
            // Old slots are removed first so that reopening the window does not stack entries.
            GameObjectUtils.ClearChildren(slotsContainer.gameObject);
            for(int i = 0; i < mWindowInfo.info.Length; i++)
            {
                var newObject = NGUITools.AddChild(slotsContainer.gameObject, slotPrefab);
                var child = Settings.FindChildInObject(newObject, "Label");
                var label = child.GetComponent<UILabel>();
                label.text = mWindowInfo.info[i];
            }
            slotsContainer.Reposition();
            // With updateNow set, the later button is hidden and only the update button remains.
            updateGameLaterButton.SetActive(!mWindowInfo.updateNow);
        }

        protected override void onClearState()
        {
            base.onClearState();
            // Disposes a load that is still running when the window is cleared. ImageLoadFinished
            // nulls the field after a finished load, so this branch runs only for an unfinished
            // one.
            if(mPhotoLoader != null)
            {
                mPhotoLoader.Dispose();
                mPhotoLoader = null;
            }
        }

        public void UpdateGameNow()
        {
            Application.OpenURL("market://details?id=com.ixvevik.flirtcity.vk");
        }

        public void UpdateGameLater()
        {
            Close();
        }

        public override bool NeedToCloseOnSceneUnload()
        {
            return false;
        }

        public override bool CanBeClosedWithBackButton()
        {
            return false;
        }

        void ImageLoadFinished(PhotoLoaderHelper photoLoader, bool success, UITexture image)
        {
            // On failure the loading indicator stays on and the texture's enabled state is left
            // unchanged.
            if(success)
            {
                loadingPoints.SetActive(false);
                image.enabled = true;
            }
            mPhotoLoader.Dispose();
            mPhotoLoader = null;
        }
    }
}
