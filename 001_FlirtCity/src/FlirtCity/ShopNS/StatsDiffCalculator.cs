/*
 * Keeps two stat snapshots and reports current minus baseline per skill. Setting a baseline also
 * makes it the current one, so the difference reads zero until SetCurrentStats brings new stats;
 * null input becomes all-zero stats.
 */
using FlirtCity.Character;

namespace FlirtCity.ShopNS
{
	/// <summary>
	/// Difference of the current stats from the baseline set when the shop opened.
	/// </summary>
	public class StatsDiffCalculator : IStatsDiffCalculator
	{
		private ICharacterBattleStats mBaseline = new CharacterBattleStatsPOD();
		private ICharacterBattleStats mCurrent = new CharacterBattleStatsPOD();

		public void SetStatsBaseline(ICharacterBattleStats stats)
		{
			mBaseline = stats ?? new CharacterBattleStatsPOD();
			mCurrent = mBaseline;
		}

		public void SetCurrentStats(ICharacterBattleStats stats)
		{
			mCurrent = stats ?? new CharacterBattleStatsPOD();
		}

		public ICharacterBattleStats GetStatsDiff()
		{
			return new CharacterBattleStatsPOD
			{
				Beauty = GetSkillDiffAtIndex(0),
				Intellect = GetSkillDiffAtIndex(1),
				Style = GetSkillDiffAtIndex(2)
			};
		}

		public ICharacterBattleStats GetStatsBaseline()
		{
			return mBaseline;
		}

		public int GetSkillDiffAtIndex(int skillIndex)
		{
			// Baseline Beauty 10 and current 13 give 3; a lowered stat gives a negative value.
			return mCurrent.GetTotalSkill(skillIndex) - mBaseline.GetTotalSkill(skillIndex);
		}

		public int GetSkillBaselineAtIndex(int skillIndex)
		{
			return mBaseline.GetTotalSkill(skillIndex);
		}
	}
}
