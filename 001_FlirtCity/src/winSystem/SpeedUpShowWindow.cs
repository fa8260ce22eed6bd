/*
 * Shows the speed-up window for a running show. The show is paused while the window is up.
 * Pressing the button asks the presenter to speed the show up, stops the music and starts the
 * animation. The window closes only when the presenter has reported OnSpeedUpShowFinish and the
 * animator has reached its "End" state, in either order. Clearing the state unsubscribes and
 * unpauses, and closing resets the button and flags for the next showing.
 */
using UnityEngine;
using ShowLogic;
using Utils;


namespace winSystem
{
    public class SpeedUpShowWindow : BaseWindow
    {
        public Animator animator;
        public UIButton speedUpButton;

        MainShowPresenter mShowPresenter;
        SpeedUpShowWindowInfo mInfo;

        bool mRequestFinished;
        bool mAnimationFinished;

        public override EType windowType
        {
            get
            {
                return EType.SpeedUpShowWindow;
            }
        }

        protected override void onShow(BaseWindowInfo info)
        {
            mInfo = info as SpeedUpShowWindowInfo;
            mShowPresenter = mInfo.showPresenter;
            mShowPresenter.OnSpeedUpShowFinish += OnSpeedUpShowFinish;
            // The show is paused here and unpaused only in onClearState, so it stays frozen while
            // the window is visible.
            TVShow.instance.SetPause(true);

        }

        protected override void onClearState()
        {
            if(mShowPresenter != null)
            {
                mShowPresenter.OnSpeedUpShowFinish -= OnSpeedUpShowFinish;
            }
            TVShow.instance.SetPause(false);
        }

        protected override void onClose()
        {
            Reset();
        }

        public void SpeedUpShow()
        {
            mShowPresenter.SpeedUpShow();
            ResourceSingletonBehaviour<SoundsSystem.AudioSystem>.instance.StopMusic();
            // Disabled so a second press cannot start another speed-up; Reset enables it again.
            speedUpButton.isEnabled = false;
            animator.SetBool("Started", true);
        }
	
        void OnSpeedUpShowFinish()
        {
            mRequestFinished = true;
        }

        void Update()
        {
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("End"))
            {
                mAnimationFinished = true;
            }
            // Checked every frame. If the request finishes first, the window waits until the
            // animation reaches "End", and the other way round.
            if(mAnimationFinished && mRequestFinished) Close();
        }

        void Reset()
        {
            animator.SetBool("Started", false);
            speedUpButton.isEnabled = true;
            mAnimationFinished = false;
            mRequestFinished = false;
        }
    }

    /// <summary>
    /// Carries the presenter that onShow reads and subscribes to.
    /// </summary>
    public class SpeedUpShowWindowInfo : BaseWindowInfo
    {
        public override BaseWindow.EType windowType
        {
            get
            {
                return BaseWindow.EType.SpeedUpShowWindow;
            }
        }

        protected override bool isSingle
        {
            get
            {
                return true;
            }
        }

        public override bool isUrgent
        {
            get
            {
                return false;
            }
        }

        public MainShowPresenter showPresenter { get; private set; }

        public SpeedUpShowWindowInfo(MainShowPresenter newShowPresenter)
        {
            showPresenter = newShowPresenter;
        }
    }
}
