/*
 * Top panel variant that toggles its recording icon, money and left sections between the target
 * selection and main show layouts.
 */
using UnityEngine;
using ShowLogic;

public class TVShowTopPanel : TopPanel {
	public GameObject moneySection;
	public GameObject leftSection;
	public GameObject recIcon;

	//target select
	public void SwitchToTargetSelectMode() {
		recIcon.SetActive(false);
		moneySection.SetActive(false);
		leftSection.SetActive(true);
	}
	
	//main show
	public void SwitchToMainShowMode() {
		recIcon.SetActive(true);
		moneySection.SetActive(true);
		leftSection.SetActive(false);
	}
}
