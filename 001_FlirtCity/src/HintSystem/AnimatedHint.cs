/*
 * Drives showing and hiding through an Animator bool named "Hide". Animation events finish each
 * transition: the start event completes a hide and the end event completes a show.
 */
using UnityEngine;

namespace HintSystem {

    public class AnimatedHint: BaseHint {

        public Animator animator;

        const string HIDE_TRIGGER_NAME = "Hide";
        bool mHideFlag = false;

        protected override void OnShow(BaseHintInfo info) {
            mHideFlag = false;
            animator.SetBool(HIDE_TRIGGER_NAME, mHideFlag);
        }

        protected override void OnHide() {
            mHideFlag = true;
            animator.SetBool(HIDE_TRIGGER_NAME, mHideFlag);
        }

        public void OnAnimaitonStart() {
            if( mHideFlag ) {
                OnHidden();
            }
        }

        public void OnAnimaitonEnd() {
            if( !mHideFlag ) {
                OnShown();
            }
        }
    }
}
