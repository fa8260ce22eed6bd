/*
 * Routes the presenter's cheat events to the four cheat animations and merges their finish events
 * into OnAnimFinish. Init builds the lookup array, hooks the presenter events and initialises the
 * kill and points animations. Destroy undoes those hooks and must only follow Init, since it uses
 * the stored presenter. OnPreCheatAction picks an animation by cheat id. The other handlers pass
 * follow-up data (kill target, petard points, bonus answer and bonus spend) to their animation.
 */
using UnityEngine;
using ShowLogic;
using Holders;
using System;

namespace Show.View.Main.Animations
{
    public class CheatsAnimController : MonoBehaviour
    {
        public event System.Action OnAnimFinish;

        public CheatPercentageBonusAnimation percentageBonusAnim;
        public KillPlayerCheatAnimation killAnim;
        public PetardCheatAnimation petardCheatAnim;
        public PointsCheatAnimation pointsCheatAnim;

        private MainShowPresenter mShowPresenter;
        private CheatAnimation[] mCheatAnimations;

        public void Init(MainShowPresenter showPresenter)
        {
            // Array position is the cheat id: 0 is the percentage bonus, 1 points, 2 kill and 3
            // petard.
            mCheatAnimations = new CheatAnimation[4];
            mCheatAnimations[0] = percentageBonusAnim;
            mCheatAnimations[1] = pointsCheatAnim;
            mCheatAnimations[2] = killAnim;
            mCheatAnimations[3] = petardCheatAnim;

            mShowPresenter = showPresenter;
            mShowPresenter.OnKillPlayer += SetKilledPlayer;
            mShowPresenter.OnPetardPointsChange += SetPoinsChange;
            mShowPresenter.OnPreCheatAction += OnPreCheatAction;

            mShowPresenter.OnCheatPointsBonusReceived += PointsBonusReceived;
            mShowPresenter.OnCheatPointsBonusSpent += PointsBonusSpent;

            killAnim.Init(mShowPresenter);
            pointsCheatAnim.Init(mShowPresenter);
            for (int i = 0; i < mCheatAnimations.Length; i++)
            {
                mCheatAnimations[i].OnAnimationFinish += OnAnimFinishCall;
            }
        }

        public void Destroy()
        {
            mShowPresenter.OnKillPlayer -= SetKilledPlayer;
            mShowPresenter.OnPetardPointsChange -= SetPoinsChange;
            mShowPresenter.OnPreCheatAction -= OnPreCheatAction;
            mShowPresenter.OnCheatPointsBonusReceived -= PointsBonusReceived;
            mShowPresenter.OnCheatPointsBonusSpent -= PointsBonusSpent;

            for (int i = 0; i < mCheatAnimations.Length; i++)
            {
                mCheatAnimations[i].OnAnimationFinish -= OnAnimFinishCall;
            }
            pointsCheatAnim.Destroy();
        }

        public void PlayCheatAnim()
        {
        }

        public void StopAnim()
        {
            // Only the kill animation is terminated here; this method does not touch the others.
            killAnim.Terminate();
        }

        private void OnAnimFinishCall()
        {
            OnAnimFinish.Call();
        }

        private void SetKilledPlayer(int id)
        {
            killAnim.SetTarget(id);
        }

        private void SetPoinsChange(int[] points)
        {
            petardCheatAnim.OnPoinsChange(points);
        }

        private void PointsBonusReceived()
        {
            percentageBonusAnim.OnAnwerReceive();
        }

        private void PointsBonusSpent(int userId)
        {
            percentageBonusAnim.OnPointsSpent(userId);
        }

        private void OnPreCheatAction(int cheatId, int playerIndex)
        {
            // A cheatId outside 0 to 3 throws IndexOutOfRangeException; playerIndex is handed on
            // unchanged to StartAnimation.
            mCheatAnimations[cheatId].StartAnimation(playerIndex);
        }
    }
}
