/*
 * Runs the petard cheat. Particles and a fade play first, then every player view animates its
 * share of the new points, and AnimEnd fires once all views have finished. The fade's end and the
 * presenter's points arrive in either order; each sets its flag and launches the points only if
 * the other flag is already set. OnEndCall tracks which views are still running.
 */
using UnityEngine;

namespace Show.View.Main.Animations
{
    public class PetardCheatAnimation : CheatAnimation
    {
        public PlayerViewsController playerViewController;
        public CheatPetardParticles particles;
        public CheatPetardFade fade;

        private PlayerView[] mPlayerViews;
        private bool mFadeAnimEnded;
        private bool mPointsChanged;
        private int[] mPointsToAnim;

        private void Awake()
        {
            // Activating the fade object lets its own Awake run now, and that Awake deactivates it
            // again until Run.
            fade.gameObject.SetActive(true);
        }

        public override void StartAnimation(int userId)
        {
            mFadeAnimEnded = false;
            mPointsChanged = false;
            particles.Run();
            fade.Run(OnFadeFinish);
        }

        private void OnFadeFinish()
        {
            mFadeAnimEnded = true;
            if (mPointsChanged)
            {
                LaunchPoints();
            }
        }

        public void OnPoinsChange(int[] points)
        {
            // The points are copied, so later changes to the caller's array do not affect this
            // animation.
            mPointsToAnim = new int[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                mPointsToAnim[i] = points[i];
            }
            mPointsChanged = true;
            if (mFadeAnimEnded)
            {
                LaunchPoints();
            }
        }

        private void LaunchPoints()
        {
            mPlayerViews = new PlayerView[mPointsToAnim.Length];
            for (int i = 0; i < mPlayerViews.Length; i++)
            {
                // View i receives mPointsToAnim[i] and reports back to OnEndCall.
                mPlayerViews[i] = playerViewController.GetView(i);
                mPlayerViews[i].OnPetardBonusEnd += OnEndCall;
                mPlayerViews[i].PlayPetardPointsAnimation(mPointsToAnim[i]);
            }
        }

        public override void Terminate()
        {
            mFadeAnimEnded = false;
            mPointsChanged = false;
            particles.Terminate();
            fade.Terminate();
        }

        private void OnEndCall(PlayerView playerView)
        {
            playerView.OnPetardBonusEnd -= OnEndCall;
            // nullFields counts the other views still running. Example with three views: the first
            // to end leaves 2, the second leaves 1 and the last leaves 0, which triggers AnimEnd.
            int nullFields = 0;
            for (int i = 0; i < mPlayerViews.Length; i++)
            {
                if (mPlayerViews[i] != null)
                {
                    if (mPlayerViews[i] == playerView)
                    {
                        mPlayerViews[i] = null;
                    }
                    else
                    {
                        nullFields++;
                    }
                }
            }
            if (nullFields == 0)
            {
                AnimEnd();
            }
        }
    }
}
