/*
 * Fades a dark backdrop panel in behind opened windows and out when the last one closes. It
 * listens to the window manager's container shown and hidden events, and Update drives a small
 * state machine that moves alpha between 0 and 0.7 over animationTime. While other windows stay
 * open, a hide moves the backdrop to the active window's layer and depth instead of fading it.
 */
using UnityEngine;

namespace winSystem
{
    public class BackgroundAnimationController : MonoBehaviour
    {
        public UIPanel backgroundSprite;
        public float animationTime = 0.3f;

        private const float DARK_BACK = 0.7f;
        private const float LIGHT_BACK = 0f;
        private State mState = State.Disabled;
        private float mTimer = 0;

        private void Awake()
        {
            Singleton<WinManager>.instance.OnContainerShown += ShowBackground;
            Singleton<WinManager>.instance.OnContainerHidden += HideBackground;

            DisableBackground();
        }

        private void Update()
        {
            switch(mState)
            {
            case State.InShowProgress:
                AnimateBackground(LIGHT_BACK, DARK_BACK, State.Enabled);
                break;
            case State.InHideProgress:
                AnimateBackground(DARK_BACK, LIGHT_BACK, State.Disabled);
                break;
            default:
                break;
            }
        }

        public void Reset()
        {
            DisableBackground();
        }

        void ShowBackground(BaseWindow window)
        {
            backgroundSprite.gameObject.layer = window.gameObject.layer;

            // set proper depth
            UpdateDepth();

            // Each show restarts the fade from 0, even when the backdrop is already dark.
            mTimer = 0f;
            mState = State.InShowProgress;
            if(!backgroundSprite.gameObject.activeSelf)
            {
                backgroundSprite.gameObject.SetActive(true);
            }
        }

        void HideBackground(BaseWindow window)
        {
            if(Singleton<WinManager>.instance.isAnyWindowOpened)
            {
                //Copy layer from current window instead of disabling background
                BaseWindow currentWindow = Singleton<WinManager>.instance.GetActiveWindow();
                backgroundSprite.gameObject.layer = currentWindow.gameObject.layer;

                UpdateDepth();
            }
            else if(mState == State.Enabled || mState==State.InShowProgress)
            {
                // Fading out starts only from the shown or showing state, so a repeated hide does
                // not restart it.
                mTimer = 0f;
                mState = State.InHideProgress;
            }
        }

        void UpdateDepth()
        {
            // Depth grows by 50 for each opened window, and the sorting order sits 50 below it:
            // two windows give depth 100 and sorting order 50.
            backgroundSprite.depth = -Singleton<WinManager>.instance.OpenedWindowsCount * -50;
            backgroundSprite.sortingOrder = backgroundSprite.depth + -50;
        }
        
        void AnimateBackground(float from, float to, State targetState)
        {
            // Alpha follows the timer, so 0.15 s into a 0.3 s show gives 0.35. Once the time is
            // used up, alpha snaps to the end value, the target state is set and a finished hide
            // deactivates the panel.
            if(mTimer < animationTime)
            {
                backgroundSprite.alpha = Mathf.Lerp(from, to, mTimer / animationTime);
                mTimer += Time.deltaTime;
            }
            else
            {
                backgroundSprite.alpha = to;
                mState = targetState;

                if(targetState == State.Disabled)
                {
                    DisableBackground();                    
                }
            }
        }

        void DisableBackground()
        {
            backgroundSprite.gameObject.SetActive(false);
        }

        private enum State
        {
            Disabled,
            InShowProgress,
            InHideProgress,
            Enabled
        }
    }
}
