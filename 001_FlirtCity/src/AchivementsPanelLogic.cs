/*
 * Builds one slot per achievement the player has at a level above zero, with a scaled icon in
 * each, after first clearing the slot container. The grid is laid out and the arrow scroll
 * initialized only later, from Update, once every icon created by the last ShowAchivements call
 * reports loaded. ShowAchivements raises mCheckRequested, and Update keeps polling on each frame
 * until the check passes and it clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchivementsPanelLogic : MonoBehaviour
{
	public UIGrid slotsContainer;
	public GameObject slotPrefab;
	public AchievementIconView achievementIconPrefab;
	public ContentScrollWithArrows arrowsScroll;
	public int visibleSlotsCount;

	/// <summary>
	/// Icons created by the latest ShowAchivements call; Update reads their loaded flag before
	/// laying out the grid.
	/// </summary>
	private List<AchievementIconView> mAchievementIconsList;
	/// <summary>
	/// Set at the end of ShowAchivements and cleared in Update once Reposition and arrow setup have
	/// run.
	/// </summary>
	private bool mCheckRequested;

	public void ShowAchivements (Player player)
	{
		mAchievementIconsList = new List<AchievementIconView>();

		GameObjectUtils.ClearChildren(slotsContainer.gameObject);

		foreach (Achievements.Data data in Singleton<Achievements>.instance.IterateAllAchievements())
		{
			int level = player.achievements.GetAchievementLevel(data.id);
			// Achievements at level zero or below get no slot and no icon.
			if (level > 0)
			{
				GameObject slot = NGUITools.AddChild(slotsContainer.gameObject, slotPrefab);
				slot.name = "" + data.id;
				HouseAchievementPanelSlot slotScript = slot.GetComponent<HouseAchievementPanelSlot>();
				slotScript.maleOwner = player.sex;
				AchievementIconView achievementIcon = GameObjectUtils.AddChild<AchievementIconView>(slot, achievementIconPrefab, true, true);
				achievementIcon.ShowIcon(data.id, level, true, false);
				achievementIcon.transform.localScale = new Vector3(0.7f, 0.7f);
				slotScript.SetButtonView(achievementIcon.transform);

				mAchievementIconsList.Add(achievementIcon);
			}

		}

		mCheckRequested = true;
	}

	private void Update ()
	{
		if (mCheckRequested)
		{
			foreach (AchievementIconView iconView in mAchievementIconsList)
			{
				if (!iconView.loaded)
				{
					// Returning leaves mCheckRequested set, so the whole check repeats next frame;
					// with an empty list the loop passes at once and layout runs on the first
					// Update.
					return;
				}
			}

			slotsContainer.Reposition();
			arrowsScroll.Init(visibleSlotsCount);

			mCheckRequested = false;
		}
	}

	
}
