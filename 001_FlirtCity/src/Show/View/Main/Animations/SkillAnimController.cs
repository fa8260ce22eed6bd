/*
 * Connects the presenter to the SkillAnimation state machine and to the points tween for a skill
 * turn. The presenter starts the acting player's dialog. SkillAnimation reports that dialog's end
 * to OnDialogShowEnd and, once the answer is also in, calls the presenter's ShowTargetDialog. The
 * presenter's OnShowTargetDialog event then shows the target's dialog. Separately, a points change
 * runs the tween, whose end goes to the presenter and to SkillAnimation, which raises OnAnimEnd
 * once both the target dialog and the points are done.
 */
using ShowLogic;
using UnityEngine;
using Holders;

namespace Show.View.Main.Animations
{
    public class SkillAnimController : MonoBehaviour
    {
        public event System.Action OnAnimEnd;

        public TVShowPointsAnimController pointsAnimController;
        public SkillAnimation skillAnimation;

        private MainShowPresenter mShowPresenter;

        public void Init(MainShowPresenter showPresenter)
        {
            mShowPresenter = showPresenter;
            mShowPresenter.OnShowTargetDialog += OnTargetShowDialog;

            skillAnimation.Init();
            skillAnimation.OnPlayerShowDialogEnd += OnPlayerShowDialogEnd;
            skillAnimation.OnTargetShowDialogEnd += OnTargetShowDialogEnd;
            skillAnimation.OnTargetShowReady += OnTargetShowReady;
            skillAnimation.OnAnimEnd += OnAnimEndCall;

            mShowPresenter.OnSkillAnswer += OnSkillAnswer;
            mShowPresenter.OnPoinstChangeAfterSkill += OnPointsChange;
        }

        public void Destroy()
        {
            mShowPresenter.OnShowTargetDialog -= OnTargetShowDialog;

            skillAnimation.OnPlayerShowDialogEnd -= OnPlayerShowDialogEnd;
            skillAnimation.OnTargetShowDialogEnd -= OnTargetShowDialogEnd;
            skillAnimation.OnTargetShowReady -= OnTargetShowReady;
            skillAnimation.OnAnimEnd -= OnAnimEndCall;

            mShowPresenter.OnSkillAnswer -= OnSkillAnswer;
            mShowPresenter.OnPoinstChangeAfterSkill -= OnPointsChange;

            skillAnimation.Destroy();
            pointsAnimController.Destroy();
        }

        private void OnPointsChange(int index, int ammo)
        {
            pointsAnimController.AnimateAddPoints(index, ammo, OnPointsAnimationEnd);
        }

        private void OnPointsAnimationEnd()
        {
            mShowPresenter.OnPointsAnimationEnd();
            // The presenter is told first, then SkillAnimation, which may raise OnAnimEnd during
            // this same call.
            skillAnimation.OnPointsAnimEnd();
        }

        private void OnAnimEndCall()
        {
            OnAnimEnd.Call();
        }

        public void ShowSkillAnimation(int playerIndex, int skill)
        {
            // user is true when the acting player is the presenter's userIndex; the dialog text
            // sets how long the dialog stays on screen.
            skillAnimation.ShowSkillAnimation(mShowPresenter.userIndex == playerIndex, playerIndex, skill, mShowPresenter.dialogToShow.Value);
        }

        public void HideSkillAnimation()
        {
            skillAnimation.HideSkillAnimation();
        }

        private void OnPlayerShowDialogEnd()
        {
            mShowPresenter.OnDialogShowEnd();
        }

        private void OnTargetShowDialog()
        {
            skillAnimation.ShowTargetDialog(mShowPresenter.dialogToShow.Value);
        }

        private void OnTargetShowDialogEnd()
        {
            mShowPresenter.OnTargetDialogShowEnd();
        }

        private void OnSkillAnswer()
        {
            skillAnimation.OnSkillAnswer();
        }

        public void SkipAnimation()
        {
            pointsAnimController.StopAnimateAddPoints();
            // Stops the points tween and ends the current dialog stage early.
            skillAnimation.SkipAnimation();
        }

        public void OnTargetShowReady()
        {
            mShowPresenter.ShowTargetDialog();
        }
    }
}
