/*
 * Shows the turn number and, when the presenter announces a new turn, plays a turn animation
 * before reporting back through NewTurnAnimEnd.
 */
using UnityEngine;
using ShowLogic;

namespace Show.View.Main {
	public class TVShowTurnView : MonoBehaviour {

		public UILabel turnLabel;
		public Animation showTurnAnimation;

		MainShowPresenter mShowPresenter;
		int mLastTurn;

		public void Init(MainShowPresenter showPresenter) {
			mShowPresenter = showPresenter;
			mShowPresenter.OnNewTurn += ChangeTurn;

			mLastTurn = mShowPresenter.showTurn;
			turnLabel.text = mShowPresenter.showTurn.ToString();
			mLastTurn = mShowPresenter.showTurn;
		}

		public void Destroy() {
			mShowPresenter.OnNewTurn -= ChangeTurn;
		}

		void ChangeTurn() {
			// With no animation, or when the turn is unchanged, the presenter is told at once;
			// when the animation plays, updating the label is left to ChangeTurnNumber.
			if (mLastTurn!=mShowPresenter.showTurn) {
				mLastTurn = mShowPresenter.showTurn;
				if (showTurnAnimation != null) {
					showTurnAnimation.Play();
				} else {
					AnimEnd();
				}
			} else {
				AnimEnd();
			}
		}

		public void ChangeTurnNumber() {
			turnLabel.text = mLastTurn.ToString();
		}

		public void AnimEnd() {
			mShowPresenter.NewTurnAnimEnd();
		}
	}
}
