/*
 * Runs the points cheat: particles fly along a path to the chosen player while an Animation plays,
 * then the points tween adds the score. The particle animation's end and the presenter's points
 * message can arrive in either order. OnAnimEnd and PointsReceive each record their part, and
 * LaunchPoints runs once both are present, with mPlayerIndex at -1 meaning no points yet. The
 * tween's end notifies the presenter and reports AnimEnd. Init must come before StartAnimation,
 * which reads the presenter.
 */
using ShowLogic;
using UnityEngine;
using Holders;

namespace Show.View.Main.Animations
{
    public class PointsCheatAnimation : CheatAnimation
    {
        public TVShowPointsAnimController pointsAnimController;
        public Animation animationObject;
        public GameObject particlesCont;
        public Transform maleParticlePrefab;
        public Transform femaleParticlePrefab;
        public Transform bigMaleParticlePrefab;
        public Transform bigFemaleParticlePrefab;
        public PathRandDiapasones smallRandDiapasones;
        public PathRandDiapasones mainRandDiapasones;
        public float smallParticlesProgress;
        public float mainParticleProgress;
        public float activeParticlesCount;

        private MainShowPresenter mShowPresenter;

        private PathParticlesAnimator m_MainParticleAnimation;
        private PathParticlesAnimator m_SmallParticlesAnimation;

        private int mPlayerIndex;
        private int mScoreAdd;
        private bool mAnimEnded;

        public void Init(MainShowPresenter showPresenter)
        {
            mShowPresenter = showPresenter;
            mShowPresenter.OnCheat2PointsGet += PointsReceive;
        }

        public void Destroy()
        {
            mShowPresenter.OnCheat2PointsGet -= PointsReceive;
            pointsAnimController.Destroy();
        }

        public override void StartAnimation(int userId)
        {
            mAnimEnded = false;
            mPlayerIndex = -1;
            // The animators are created on the first start only, so the sex-based prefab choice
            // made then is kept for later runs.
            if (m_MainParticleAnimation == null )
            {
                Transform bigPrefab = !mShowPresenter.GetTargetSex() ? bigMaleParticlePrefab : bigFemaleParticlePrefab;
                Transform smallPrefab = !mShowPresenter.GetTargetSex() ? maleParticlePrefab : femaleParticlePrefab;
                m_MainParticleAnimation = new PathParticlesAnimator(particlesCont, mainRandDiapasones, bigPrefab, true);
                m_SmallParticlesAnimation = new PathParticlesAnimator(particlesCont, smallRandDiapasones, smallPrefab, true);
            }

            Vector3[] path = SingleSceneBehaviour<ShowAddPointsTween>.instance.GetPath(userId, true);
            m_MainParticleAnimation.StartAnimation(path);
            m_SmallParticlesAnimation.StartAnimation(path);

            // From here until OnAnimEnd or Terminate, onUpdate runs every frame to advance the
            // particles.
            SingletonBehaviour<EventDispatcher>.instance.OnUpdate += onUpdate;
            animationObject.Play();
        }

        /// <summary>
        /// Ends the particle phase; if the points already arrived they launch now, otherwise
        /// PointsReceive launches them.
        /// </summary>
        public void OnAnimEnd()
        {
            SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= onUpdate;
            mAnimEnded = true;
            if (mPlayerIndex != -1)
            {
                LaunchPoints();
            }
        }

        private void onUpdate()
        {
            m_MainParticleAnimation.OnUpdate(mainParticleProgress, 1);
            // The small particle count is rounded, so 3.6 becomes 4; the main animator always gets
            // exactly one particle.
            m_SmallParticlesAnimation.OnUpdate(smallParticlesProgress, Mathf.RoundToInt(activeParticlesCount));
        }

        public void PointsReceive(int playerIndex, int scoreAdd)
        {
            mPlayerIndex = playerIndex;
            mScoreAdd = scoreAdd;
            if (mAnimEnded)
            {
                LaunchPoints();
            }
        }

        private void LaunchPoints()
        {
            pointsAnimController.AnimateAddPoints(mPlayerIndex, mScoreAdd, OnPointsAnimationEnd);
        }

        private void OnPointsAnimationEnd()
        {
            mShowPresenter.OnPointsAnimationEnd();
            AnimEnd();
        }

        public override void Terminate()
        {
            mAnimEnded = false;
            mPlayerIndex = -1;
            animationObject.Stop();
            // Terminate does not stop a points tween that has already been launched.
            SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= onUpdate;
        }
    }
}
