/*
 * Passes the show's current turn number to an Animator parameter each time the presenter raises
 * OnUpdate; Destroy unsubscribes only if Init ran.
 */
using UnityEngine;
using ShowLogic;

namespace Show.View.Main {
	public class TVShowPostEffectView : MonoBehaviour {

		public Animator animator;

		MainShowPresenter mShowPresenter;

		public void Init(MainShowPresenter showPresenter) {
			mShowPresenter = showPresenter;
			mShowPresenter.OnUpdate += UpdateData;
		}

		public void Destroy() {
			if ( mShowPresenter != null ) {
				mShowPresenter.OnUpdate -= UpdateData;
			}
		}

		void UpdateData() {
			animator.SetInteger("TurnNumb",mShowPresenter.showTurn);
		}
	}
}
