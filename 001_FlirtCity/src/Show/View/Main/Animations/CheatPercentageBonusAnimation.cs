/*
 * Ends the points-bonus cheat only after both the player's bonus animation and the answer have
 * arrived, in either order. StartAnimation plays the bonus on the player's view and listens for
 * its end. OnAnwerReceive and OnAnimationEnd each set their flag and call TryFinishAnim, which
 * fires AnimEnd once both flags are set.
 */
using UnityEngine;

namespace Show.View.Main.Animations
{
    public class CheatPercentageBonusAnimation : CheatAnimation
    {
        public PlayerViewsController playerViewController;

        private PlayerView mPlayerView;
        private bool mAnimFinished;
        private bool mRequestFinished;

        public override void StartAnimation(int userId)
        {
            mAnimFinished = false;
            mRequestFinished = false;
            mPlayerView = playerViewController.GetView(userId);
            mPlayerView.OnPointsBonusEnd += OnAnimationEnd;
            mPlayerView.PlayPointsBonusAnimation();
        }

        public void OnAnwerReceive()
        {
            mRequestFinished = true;
            TryFinishAnim();
        }

        public void OnPointsSpent(int userId)
        {
            mPlayerView = playerViewController.GetView(userId);
            mPlayerView.PlayPointsBonusHideAnimation();
        }

        private void TryFinishAnim()
        {
            if (mRequestFinished && mAnimFinished)
            {
                AnimEnd();
            }
        }

        private void OnAnimationEnd()
        {
            // Unsubscribing here keeps one handler on the view per StartAnimation.
            mPlayerView.OnPointsBonusEnd -= OnAnimationEnd;
            mPlayerView = null;
            mAnimFinished = true;
            TryFinishAnim();
        }

        public override void Terminate()
        {

        }
    }
}
