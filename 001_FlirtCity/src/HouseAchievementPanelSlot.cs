/*
 * Looks up an achievement by this object's name and shows its male or female name, chosen by
 * maleOwner, in the shared hint.
 */
using UnityEngine;

public class HouseAchievementPanelSlot : MonoBehaviour {

	public HouseAchievementHint hint;
	public bool maleOwner;
	public UIButtonScale buttonScale;

	public void SetButtonView(Transform view)
	{
		buttonScale.tweenTarget = view;
	}
	
	public void ShowAchievementDesc()
	{
		// The GameObject name must be an integer id such as "12", or int.Parse throws.
		var achievement = Singleton<Achievements>.instance.FindAchievementById(int.Parse(name));
		hint.ShowMessage(maleOwner? achievement.mname : achievement.fname, achievement.description);
	}
}
