using UnityEngine;

/// <summary>
/// this class calculate region of image so that IT IS NOT DISTORTED but still fill all region of UiTexture widget
/// </summary>
public static class TextureSizeClip
{
    /// <summary>
    /// Reassign image to UITexture, then re-calculate UvRect to not allow image distorting
    /// </summary>
    /// <param name="uiTexture">NGUI widget</param>
    /// <param name="image">Texture asset</param>
    public static void UpdateImage(UITexture uiTexture, Texture2D image) {
        Vector2 textureSize = new Vector2(uiTexture.width, uiTexture.height);
        // Scales by the larger ratio so the image covers the widget on both axes, cropping the
        // overflow.
        float bigScale = Mathf.Max(textureSize.x / image.width, textureSize.y / image.height);
        Vector2 imageSize = new Vector2( image.width * bigScale, image.height * bigScale);
        Rect uvRect = new Rect(0, 0, 1, 1);
        
        // The crop is centered. E.g. a 200 by 100 image on a 100 by 100 widget scales by 1, width
        // becomes 0.5 of the UV and x starts at 0.25.
        if(imageSize.x > textureSize.x) {
            float hScale = textureSize.x / imageSize.x;
            float xOffset = (1f - hScale)*0.5f;
            uvRect.x = xOffset;
            uvRect.width = hScale;
        }

        if (imageSize.y > textureSize.y) {
            float hScale = textureSize.y / imageSize.y;
            float xOffset = (1f - hScale) * 0.5f;
            uvRect.y = xOffset;
            uvRect.height = hScale;
        }

        uiTexture.uvRect = uvRect;
        uiTexture.mainTexture = image;
    }
}
