/*
 * Connects the main show presenter to the start, skill, cheat and finish animation controllers.
 * Init subscribes to the presenter events that start animations and passes each controller's end
 * event back to a presenter method: the start end goes to OnShowStartAnimEndCall, the skill end to
 * OnPointsAnimFinish, the cheat end to OnCheatAnimFinish and the finish end to ShowEndAnimFinish.
 * Destroy removes the same handlers and tears down the sub-controllers, so it must follow Init.
 */
using UnityEngine;
using ShowLogic;

namespace Show.View.Main.Animations
{
    public class MainTVShowAnimController : MonoBehaviour
    {

        public SkillAnimController skillAnimController;
        public CheatsAnimController cheatsAnimController;
        public MainShowStartAnimation startAnimation;
        public ShowFinishAnim finishAnimation;

        private MainShowPresenter mShowPresenter;

        public void Init(MainShowPresenter showPresenter)
        {
            mShowPresenter = showPresenter;

            mShowPresenter.OnSkipAnimation += HandleOnSkipAnimation;

            mShowPresenter.OnShowStartAnimStart += OnShowStartAnimStart;
            // The presenter's method is subscribed directly; the -= in Destroy matches it because
            // delegates with the same target and method compare equal.
            startAnimation.OnAnimationFinish += mShowPresenter.OnShowStartAnimEndCall;

            // Each sub-controller gets the presenter before its end event is hooked.
            skillAnimController.Init(mShowPresenter);
            skillAnimController.OnAnimEnd += OnSkillAnimFinish;
            mShowPresenter.OnPlaySkillAnimation += ShowSkillAnimation;
            mShowPresenter.OnHideSkillAnimation += HideSkillAnimation;

            cheatsAnimController.Init(mShowPresenter);
            cheatsAnimController.OnAnimFinish += OnCheatsAnimFinish;

            finishAnimation.Init(mShowPresenter);
            finishAnimation.OnAnimationFinish += mShowPresenter.ShowEndAnimFinish;
        }

        private void HandleOnSkipAnimation()
        {
            // Skipping reaches only the skill controller; the start, cheat and finish animations
            // are not skipped here.
            skillAnimController.SkipAnimation();
        }

        public void Destroy()
        {
            mShowPresenter.OnSkipAnimation -= HandleOnSkipAnimation;

            mShowPresenter.OnShowStartAnimStart -= OnShowStartAnimStart;
            startAnimation.OnAnimationFinish -= mShowPresenter.OnShowStartAnimEndCall;

            skillAnimController.OnAnimEnd -= OnSkillAnimFinish;
            skillAnimController.Destroy();
            mShowPresenter.OnPlaySkillAnimation -= ShowSkillAnimation;
            mShowPresenter.OnHideSkillAnimation -= HideSkillAnimation;

            cheatsAnimController.OnAnimFinish -= OnCheatsAnimFinish;
            cheatsAnimController.Destroy();

            finishAnimation.OnAnimationFinish -= mShowPresenter.ShowEndAnimFinish;
            finishAnimation.Destroy();
        }

        private void ShowSkillAnimation(int playerIndex, int skill)
        {
            skillAnimController.ShowSkillAnimation(playerIndex, skill);
        }

        private void HideSkillAnimation()
        {
            skillAnimController.HideSkillAnimation();
        }

        private void OnCheatsAnimFinish()
        {
            mShowPresenter.OnCheatAnimFinish();
        }

        private void OnSkillAnimFinish()
        {
            mShowPresenter.OnPointsAnimFinish();
        }

        private void OnShowStartAnimStart()
        {
            startAnimation.Play();
        }
    }
}
