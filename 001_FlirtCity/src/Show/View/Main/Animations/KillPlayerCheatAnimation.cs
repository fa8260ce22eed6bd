/*
 * Runs the kill cheat. The choosing animation alternates between the two players other than the
 * acting one, then the chosen target's view plays its kill animation. StartAnimation picks the two
 * candidates and starts the choosing. SetTarget, fed by the presenter's kill event, tells the
 * chooser which icon to stop on. OnChooseAnimationComplete plays the kill, and OnEndCall resets
 * the indices to -1 and reports AnimEnd.
 */
using ShowLogic;
using UnityEngine;
using Holders;

namespace Show.View.Main.Animations
{
    public class KillPlayerCheatAnimation : CheatAnimation
    {
        public PlayerViewsController playerViewController;
        public CheatKillPlayerChoosing choosingAnimation;

        private MainShowPresenter mShowPresenter;

        private PlayerView mTargetView;

        private int mTargetIndex;
        private int mFirstIndex;
        private int mSecondIndex;

        public void Init(MainShowPresenter showPresenter)
        {
            mShowPresenter = showPresenter;
        }

        public override void StartAnimation(int playerIndex)
        {
            // Example: acting player 1 gives candidates 0 on the first icon and 2 on the second.
            switch (playerIndex)
            {
                case 0:
                    mFirstIndex = 1;
                    mSecondIndex = 2;
                    break;
                case 1:
                    mFirstIndex = 0;
                    mSecondIndex = 2;
                    break;
                case 2:
                    mFirstIndex = 0;
                    mSecondIndex = 1;
                    break;
            }
            Vector3 pos1 = playerViewController.GetView(mFirstIndex).GetPlayerImagePosition();
            Vector3 pos2 = playerViewController.GetView(mSecondIndex).GetPlayerImagePosition();
            // The male icon is used when GetTargetSex() returns false.
            choosingAnimation.RunAnimation(pos1, pos2, OnChooseAnimationComplete, !mShowPresenter.GetTargetSex());
        }

        private void OnChooseAnimationComplete()
        {
            mTargetView = playerViewController.GetView(mTargetIndex);
            mTargetView.OnKillAnimEnd += OnEndCall;
            mTargetView.PlayKillAnimation();
        }

        public void SetTarget(int index)
        {
            mTargetIndex = index;
            // The comparison uses mFirstIndex, so it expects StartAnimation to have set the
            // candidates already.
            choosingAnimation.SetKillTarget(index == mFirstIndex);
        }

        public override void Terminate()
        {
            choosingAnimation.Stop();
        }

        private void OnEndCall()
        {
            mTargetView.OnKillAnimEnd -= OnEndCall;
            mTargetView = null;
            mTargetIndex = -1;
            mFirstIndex = -1;
            mSecondIndex = -1;
            AnimEnd();
        }
    }
}
