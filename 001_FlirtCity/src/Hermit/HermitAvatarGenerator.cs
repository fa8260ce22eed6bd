/*
 * Draws a hermit face with a FaceBotDrawer and captures it from the camera's render texture as a
 * Texture2D. The drawer is created once and reused. Each finished draw schedules MakeScreen
 * through an EventDispatcher single call, which captures the image and hands it to the latest
 * callback. Only one texture is owned at a time, and the previous one is destroyed when replaced,
 * so a texture given to a caller is invalidated by the next capture.
 */
using botDrawerSystem;
using System;
using UnityEngine;
using Social;

namespace Hermit
{
    public class HermitAvatarGenerator : MonoBehaviour
    {
        private const int IMAGE_SIZE = 180;

        public FaceBotDrawer faceDrawerPrefab;
        public GameObject drawerParent;

        public Camera screenCamera;

        FaceBotDrawer mFaceDrawer;

        Texture2D mTexture;

        private Action<Texture2D> mOnComplete;

        public void MakeAvatar(int[] items, bool sex, Action<Texture2D> onComplete)
        {
            // Only the latest callback is kept; a second call before capture replaces the first.
            mOnComplete = onComplete;

            if (mFaceDrawer == null)
            {
                mFaceDrawer = GameObjectUtils.AddChild(drawerParent, faceDrawerPrefab);
                mFaceDrawer.onLoaded += onDrawComplete;
            }

            mFaceDrawer.DrawBot(items, sex);
        }

        private void onDrawComplete(ILoadable faceDrawer)
        {
            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(MakeScreen);
        }

        private void MakeScreen()
        {
            SetTexture(Utils.ScreenshotMaker.CreateTextureFrom(screenCamera.targetTexture));

            // The callback is cleared after use, so each capture is delivered at most once.
            SaveCalls.Call(mOnComplete, mTexture);
            mOnComplete = null;
        }

        /// <summary>
        /// The old texture is destroyed before being replaced. Apply uploads the new texture's
        /// pixels to the GPU.
        /// </summary>
        private void SetTexture(Texture2D value)
        {
            if (mTexture != null)
            {
                Destroy(mTexture);
                mTexture = null;
            }

            mTexture = value;

            if (mTexture != null)
            {
                mTexture.Apply();
            }
        }

        void OnDestroy()
        {
            mOnComplete = null;
            SetTexture(null);
        }
    }
}
