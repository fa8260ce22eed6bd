/*
 * A tap only plays the bubble; UseSkill, called later, sends this button's skill id to the
 * presenter set by Init.
 */
using UnityEngine;
using ShowLogic;

public class TVShowSkillButton : MonoBehaviour {
	
	public int skillId;
	public TVShowButtonBubble buttonBubble;
	
	MainShowPresenter mShowPresenter;

	public void Init(MainShowPresenter showPresenter) {
		mShowPresenter = showPresenter;
	}

	void OnClick () {
		buttonBubble.Click();
	}

	public void UseSkill() {
		mShowPresenter.UseSkill( skillId );
	}

}
