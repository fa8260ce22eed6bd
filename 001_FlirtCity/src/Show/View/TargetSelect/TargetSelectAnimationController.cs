/*
 * Drives the target-selection screen's animators from events raised by the container view, the top
 * animation controller and the show presenters. Init subscribes to all of these events, and
 * Destroy removes the same subscriptions from the same presenter. Two flags join the top
 * animation's wait for opponents with the loading of the opponent views. Whichever of the two
 * arrives second calls OnFinishAnimEnd on the target-select presenter.
 */
using UnityEngine;
using SoundsSystem;
using ShowLogic;

namespace Show.View.TargetSelect
{
	public class TargetSelectAnimationController : MonoBehaviour
	{
		public Animator backAnimator;
		public Animator playerViewsAnimator;
		public Animator topAnimator;
		public Animator topPanelAnimator;
		public TargetSelectContainerView aTSContView;
		public ShowTopAnimatorController topAnimController;

		/// <summary>
		/// Set when the top animation reports that it is waiting. Together with mOponentsLoaded, it
		/// forms the handshake checked in both callbacks.
		/// </summary>
		bool mWaitingForOponents;
		bool mOponentsLoaded;
		TVShowPresenter mShowPresenter;
		TargetSelectPresenter mTSShowPresenter;


		//===========================================================================
		//public methods
		//===========================================================================

		public void Init(TVShowPresenter showPresenter)
		{
			this.mShowPresenter = showPresenter;
			this.mTSShowPresenter = showPresenter.GetTSPresenter();

			showPresenter.GetMSPresenter().OnOponentsViewsLoaded += OnOponentsViewsLoaded;

			aTSContView.OnTargetsUpdate += InitAnimators;
			aTSContView.OnTargetChooseStartEvent += OnTargetChooseStart;
			aTSContView.OnTargetChooseEndEvent += OnTargetChooseEnd;
			aTSContView.OnAnimEnd += OnTargetSelectContAnimEnd;

			topAnimController.OnWaitForOponents += OnWaitForOponents;
			topAnimController.OnAnimEnd += OnAllStartAnimEnd;

			mShowPresenter.OnStartShowAnimEndEvent += OnStartAnimEnd;
		}

		public void Destroy()
		{
			aTSContView.OnTargetsUpdate -= InitAnimators;
			aTSContView.OnTargetChooseStartEvent -= OnTargetChooseStart;
			aTSContView.OnTargetChooseEndEvent -= OnTargetChooseEnd;
			aTSContView.OnAnimEnd -= OnTargetSelectContAnimEnd;

			topAnimController.OnWaitForOponents -= OnWaitForOponents;
			topAnimController.OnAnimEnd -= OnAllStartAnimEnd;

			mShowPresenter.OnStartShowAnimEndEvent -= OnStartAnimEnd;

			mShowPresenter.GetMSPresenter().OnOponentsViewsLoaded -= OnOponentsViewsLoaded;
		}

		public void InitAnimators()
		{
			// Rebind reinitialises the player views animator each time the container view reports
			// new targets.
			playerViewsAnimator.Rebind();
		}

		//===========================================================================
		//Callbacks
		//===========================================================================

		void OnTargetChooseStart(int targetIndex)
		{
			SoundHelper.PlayInteractSound(E_InteractEvents.start_SHOW);
			backAnimator.SetTrigger("TargetSelect");
		}

		void OnTargetChooseEnd(int targetIndex)
		{
			topPanelAnimator.SetTrigger("Hide");
			// The chosen index goes to the animator as an integer parameter, so its transitions
			// can branch on the selected target.
			playerViewsAnimator.SetInteger("TargetIndex", targetIndex);
		}

		void OnOponentsViewsLoaded()
		{
			this.mOponentsLoaded = true;
			// A bool, unlike a trigger, stays set, so the top animator still sees it if it reaches
			// the checking state later.
			topAnimator.SetBool("OponentsLoaded", true);

			if (mWaitingForOponents)
			{
				mTSShowPresenter.OnFinishAnimEnd();
			}
		}

		void OnTargetSelectContAnimEnd()
		{
			topAnimator.SetTrigger("HideBack");
		}

		void OnWaitForOponents()
		{
			this.mWaitingForOponents = true;

			if (mOponentsLoaded)
			{
				mTSShowPresenter.OnFinishAnimEnd();
			}
		}

		void OnStartAnimEnd()
		{
			topAnimator.SetTrigger("UnhideBack");
		}

		void OnAllStartAnimEnd()
		{
			topPanelAnimator.SetTrigger("Unhide");
			// The panel unhide is triggered before the presenter is told that all start animations
			// have ended.
			mShowPresenter.AllStartAnimationsEnd();
		}
	}
}
