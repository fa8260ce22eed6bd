/*
 * Wires the skill buttons to the presenter and drives the shared buttons Animator from presenter
 * events. A tap on a button plays its bubble, and the bubble's OnAnimEnd then calls that button's
 * UseSkill, so a skill is used only after the bubble animation ends.
 */
using UnityEngine;
using ShowLogic;

namespace Show.View.Main {
	public class TVShowSkillButtonsController : MonoBehaviour {

		public TVShowSkillButton[] skillButtons;
		public Animator buttonsAnimator;
		
		MainShowPresenter mShowPresenter;
		TVShowButtonBubble[] buttonsBubbles;
		
		public void Init( MainShowPresenter showPresenter ) {
			mShowPresenter = showPresenter;
			
			buttonsBubbles = new TVShowButtonBubble[ skillButtons.Length ];
			for ( int i=0; i<skillButtons.Length; ++i ) {
				skillButtons[i].Init( mShowPresenter );
				// Each skill button must carry a TVShowButtonBubble, because the next line
				// subscribes to it.
				buttonsBubbles[i] = skillButtons[i].GetComponent<TVShowButtonBubble>();
				buttonsBubbles[i].OnAnimEnd += skillButtons[i].UseSkill;
			}
			
			mShowPresenter.OnShowButtons += ShowButtons;
			mShowPresenter.OnHideButtons += HideButtons;
			mShowPresenter.OnUpdateNoActTip += UpdateShake;
		}
		
		public void Destroy() {
			mShowPresenter.OnShowButtons -= ShowButtons;
			mShowPresenter.OnHideButtons -= HideButtons;
			mShowPresenter.OnUpdateNoActTip -= UpdateShake;
		}
		
		public void ShowButtons() {
			if ( buttonsAnimator == null ) {
				Debug.LogWarning("Showing skill buttons");
			} else {
				// The opposite trigger is cleared so a pending Hide cannot fire after Show, and
				// vice versa.
				buttonsAnimator.ResetTrigger( "Hide" );
				buttonsAnimator.SetTrigger( "Show" );
			}
		}
		
		public void HideButtons() {
			if ( buttonsAnimator == null ) {
				Debug.LogWarning("Hiding skill buttons");
			} else {
				buttonsAnimator.ResetTrigger( "Show" );
				buttonsAnimator.SetTrigger("Hide");
			}
			// Hiding the buttons also resets every bubble.
			for ( int i=0; i<buttonsBubbles.Length; ++i ) {
				if ( buttonsBubbles[i] != null ) {
					buttonsBubbles[i].Reset();
				}
			}
		}

		void UpdateShake( bool show ) {
			if ( show ) {
				buttonsAnimator.SetTrigger("Shake");
			} else {
				buttonsAnimator.SetTrigger("StopShake");
			}
		}
	}
}
