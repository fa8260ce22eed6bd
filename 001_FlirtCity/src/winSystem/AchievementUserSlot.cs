/*
 * Shows the current player's achievement row in one of three states: in progress with a bar, a
 * reward waiting to be claimed, or finished. UpdateData works out the state, fills the reward and
 * progress parts and starts a countdown for daily achievements. It then hands the level it chose
 * to the base, which draws the icon. GetReward claims the reward through progress and then
 * refreshes the row with the star animation.
 */
using UnityEngine;
using System;

namespace winSystem
{
public class AchievementUserSlot : AchievementSlot
{
	public UISprite back;
	public GameObject progressSection;
	public GameObject rewardSection;
	public Transform rewardButton;
	public GameObject finishedSection;
	public UILabel progressLabel;
    public UISlider ProgressBar;
	public GameObject rewardElement;
	public UILabel rewardAmmoLabel;
	public UISprite rewardIcon;
	public Animator animator;
	public GameObject shineSprite;

	public Color backColor;
	public Color backColorFinished;

	public BaseTimerView timer;

	public AchievementUserSlotFXManager fxManager;

	
	private SlotStateE m_State;

    public override void SetData(Achievements.Data aAchivementData, AchievementsProgress aAchievementsProgress, bool aSex)
    {
        base.SetData(aAchivementData, aAchievementsProgress, aSex);
    }

	public void GetReward()
	{
		// The amount and currency are read back from the label and icon that ShowReward filled, so
		// UpdateData must have run before this.
		bool rewardReceived = m_Progress.RewardReceived(m_Data.id);
		if(rewardReceived)
		{
			int cash = 0;
			int gold = 0;
			if(rewardIcon.spriteName == "coin_gold_phone")
			{
				gold = Int32.Parse(rewardAmmoLabel.text);
			}
			else
			{
				cash = Int32.Parse(rewardAmmoLabel.text);
			}

			TopPanelChangeAnimHelper.AnimMoney(rewardButton, cash, gold, null);
			UpdateData(true);
		}
	}
	
	protected override void UpdateData(bool showStarAnimation, int achievementLevel = -1)
	{
		updateState();

		switch(m_State)
		{
		case SlotStateE.inProgress:
			int progress = m_Progress.GetAchievementProgress(m_Data.id);
			// The bonus shown is the one for the level being worked toward, so level 1 shows
			// bonuses[1].
			achievementLevel = m_Progress.GetAchievementLevel(m_Data.id);
			string bonus = m_Data.bonuses[achievementLevel];
			ShowReward(bonus, rewardAmmoLabel, rewardIcon);
			FillProgressBar(progress, achievementLevel);
			back.color = backColor;
			shineSprite.SetActive(false);
			animator.SetBool("Animate", false);
			fxManager.StopPassive();
			break;
		case SlotStateE.hasReward:
			// The active reward is one-based here: an active reward of 2 shows bonuses[1] and
			// draws the icon for level 1.
			achievementLevel = m_Progress.GetActiveReward(m_Data.id) - 1;
			bonus = m_Data.bonuses[achievementLevel];
			ShowReward(bonus, rewardAmmoLabel, rewardIcon);
			back.color = backColor;
			shineSprite.SetActive(true);
			animator.SetBool("Animate", true);
			fxManager.PlayPassive();
			break;
		case SlotStateE.finished:
			rewardElement.SetActive(false);
			back.color = backColorFinished;
			shineSprite.SetActive(false);
			animator.SetBool("Animate", false);
			fxManager.StopPassive();
			break;
		}
		
		progressSection.SetActive(m_State == SlotStateE.inProgress);
		finishedSection.SetActive(m_State == SlotStateE.finished);
		rewardSection.SetActive(m_State == SlotStateE.hasReward);
		rewardElement.SetActive(m_State != SlotStateE.finished);


		// The countdown runs only for unfinished daily achievements with a positive end time.
		// GetEndIn is passed so the timer reads the end time through it.
		if(m_State != SlotStateE.finished && m_Data.period == Achievements.E_AchievementPeriod.daily && m_Data.currentEndTime > 0)
		{
			timer.StartTimer(GetEndIn);
		}
		
		base.UpdateData(showStarAnimation, achievementLevel);
	}

	private int GetEndIn()
	{
		return m_Data.currentEndTime;
	}

	private void FillProgressBar(int progress, int level)
	{
		int max = 0;
		int limit = 0;
		max = m_Data.limits[level];
		if(level > 0)
		{
			limit = m_Data.limits[level-1];
		}

		// For "always" achievements the bar spans from the previous limit to the current one:
		// limits 10 and 50 with progress 30 give (30-10)/(50-10)=0.5. Daily achievements count
		// from zero, and the label shows progress over the current limit, for example 30/50.
		switch(m_Data.period)
		{
		case Achievements.E_AchievementPeriod.always:
			ProgressBar.value = (float)(progress - limit) / (float)(max - limit);
            break;
		case Achievements.E_AchievementPeriod.daily:
            ProgressBar.value = (float)(progress) / (float)(max);
			break;
		}
		
		progressLabel.text =  "" + progress + "/" + max;

	}

	private void ShowReward(string bonus, UILabel label, UISprite icon)
	{
		// The bonus string is a type letter followed by an amount: "g25" shows the gold icon with
		// 25, and "s40" shows the silver icon with 40. Any other letter leaves the icon as it was.
		char type = bonus[0];
		string value = bonus.Substring(1); 

		if(type == 's')
		{
			icon.spriteName = "coin_silver_phone";
		}
		
		if(type == 'g')
		{
			icon.spriteName = "coin_gold_phone";
		}

		label.text = value;
	}

	private void updateState()
	{
		// A waiting reward takes precedence over the other states, and level 4, the last star,
		// means finished.
		bool hasReward = m_Progress.HasReward(m_Data.id);
		if(hasReward)
		{
			m_State = SlotStateE.hasReward;
		}
		else if(m_Progress.GetAchievementLevel(m_Data.id) == 4)
		{
			m_State = SlotStateE.finished;
		}
		else
		{
			m_State = SlotStateE.inProgress;
		}
	}


	#region inner classes

	private enum SlotStateE
	{
		inProgress,
		hasReward,
		finished
	}
	#endregion
}
}
