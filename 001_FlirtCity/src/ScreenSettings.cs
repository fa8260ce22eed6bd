using UnityEngine;

public static class ScreenSettings
{
    public static bool HDMode
    {
        get;
        private set;        
    }

    public static float aspectRatio
    {
        get { return  (float)Screen.width / (float)Screen.height; }
    }

    private const float DIAGONAL_INCHES_THRESHOLD = 6.0f;

    public static void Init()
    {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;

        float diagonalInches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
        if (diagonalInches <= DIAGONAL_INCHES_THRESHOLD)
        {
            HDMode = false;
        }
        else
        {
            HDMode = true;
        }

        #if UNITY_IPHONE || UNITY_ANDROID
        tk2dSystem.CurrentPlatform = "1x";
        #endif
    }
}
