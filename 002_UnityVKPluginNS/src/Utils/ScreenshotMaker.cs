/*
 * Renders a camera into a render texture, reads a pixel rectangle into a Texture2D, and encodes it
 * as PNG for saving or returning. ScreenCapture sits between SaveScreenToFile and
 * CreateScreenCaptureTexture, which in turn calls CreateTextureFrom for the pixel copy. A camera
 * with no target texture gets a temporary one sized for the requested capture, and that texture is
 * destroyed and the target restored afterwards. A camera that already has a target texture is read
 * as it stands, with no fresh render.
 */
using System;
using System.IO;
using UnityEngine;

namespace Utils
{
    public static class ScreenshotMaker
    {
        public static bool SaveScreenToFile(
            Camera screenshotCamera,
            string filePath,
            Rect? captureRect,
            int screenshotW = -1,
            int screenshotH = -1)
        {
            // Any exception from capture or writing is logged and reported as false.
            var result = true;
            try
            {
                var imageBytes = ScreenCapture(screenshotCamera, captureRect, screenshotW, screenshotH);
                File.WriteAllBytes(filePath, imageBytes);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                result = false;
            }

            return result;
        }

        public static Texture2D CreateTextureFrom(RenderTexture renderTexture, Rect? captureRect = null)
        {
            Rect screenshotRect;
            if (captureRect != null) {
                screenshotRect = ((Rect)captureRect);
            }
            else {
                screenshotRect = new Rect(0, 0, renderTexture.width, renderTexture.height);
            }

            // Fractional rectangle sizes are truncated for the texture dimensions.
            var result = new Texture2D((int)screenshotRect.width, (int)screenshotRect.height, TextureFormat.ARGB32, false);
            // ReadPixels copies from whichever render texture is active, so it is set first and
            // cleared afterwards.
            RenderTexture.active = renderTexture;

            result.ReadPixels(screenshotRect, 0, 0);

            RenderTexture.active = null;
            return result;
        }

        public static Texture2D CreateScreenCaptureTexture(
            Camera screenshotCamera,
            Rect? captureRect,
            int screenshotW = -1,
            int screenshotH = -1)
        {
            var screenshotRect = captureRect ?? screenshotCamera.pixelRect;
            var ratioW = 1f;
            if (screenshotW > 0)
            {
                // rect.width is a float, so this divides as a float: with an 800-pixel-wide camera
                // and screenshotW 399 the ratio is 400/800 = 0.5, and x is scaled by the same
                // factor and floored.
                ratioW = (screenshotW + 1)/screenshotRect.width;
                screenshotRect.width = screenshotW;
                // x position must be whole number multiples of capture buffer width(same as height)
                screenshotRect.x = Mathf.Floor(ratioW*screenshotRect.x);
            }
            
            var ratioH = 1f;
            if (screenshotH > 0)
            {
                ratioH = (screenshotH + 1)/screenshotRect.height;
                screenshotRect.height = screenshotH;
                screenshotRect.y = Mathf.Floor(ratioH*screenshotRect.y);
            }

            // Dividing by the viewport fraction gives the full target size; e.g. a 400-pixel-wide
            // camera covering half the viewport with ratio 0.5 gets round(0.5*400/0.5) = 400.
            // These sizes matter only for the temporary render texture.
            var width = Mathf.RoundToInt(ratioW * screenshotCamera.pixelRect.width / screenshotCamera.rect.width);
            var height = Mathf.RoundToInt(ratioH * screenshotCamera.pixelRect.height / screenshotCamera.rect.height);
            var cacheRenderTexture = screenshotCamera.targetTexture;
            var currentRT = cacheRenderTexture;
            if (currentRT == null)
            {
                currentRT = new RenderTexture(width, height, 16, RenderTextureFormat.ARGB32);
                screenshotCamera.targetTexture = currentRT;
                screenshotCamera.Render();
            }

            var result = CreateTextureFrom(currentRT, screenshotRect);

            // True only when a temporary texture was created here.
            if (cacheRenderTexture != currentRT)
            {
                UnityEngine.Object.Destroy(currentRT);
                screenshotCamera.targetTexture = cacheRenderTexture;
            }

            return result;
        }

        public static byte[] ScreenCapture(
            Camera screenshotCamera,
            Rect? captureRect = null,
            int screenshotW = -1,
            int screenshotH = -1)
        {
            var texture = CreateScreenCaptureTexture(screenshotCamera, captureRect, screenshotW, screenshotH);
            var bytes = texture.EncodeToPNG();

            // Unity textures are not reclaimed by garbage collection, so the intermediate one is
            // destroyed once its PNG bytes exist.
            UnityEngine.Object.Destroy(texture);

            return bytes;
        }
    }
}
