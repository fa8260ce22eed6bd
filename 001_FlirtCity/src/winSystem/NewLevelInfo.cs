/*
 * Marks the level-up window urgent and not single. isEqual treats two infos with the same level as
 * equal whatever their rewards, so a level 5 info with gold matches one with silver.
 */
using System.Collections.Generic;

namespace winSystem
{
	/// <summary>
	/// Data for the level-up window: the new level and its rewards.
	/// </summary>
	public class NewLevelInfo : BaseWindowInfo
	{
		public int level;
		/// <summary>
		/// Must not be null, because LevelUpWindow reads its Count on OK.
		/// </summary>
		public List<UserResource> rewards;

		public NewLevelInfo(int level, List<UserResource> rewards)
		{
			this.level = level;
			this.rewards = rewards;
		}

		public override BaseWindow.EType windowType
		{
			get { return BaseWindow.EType.LevelUp; }
		}

		protected override bool isSingle
		{
			get { return false; }
		}

		public override bool isUrgent
		{
			get { return true; }
		}

		protected override bool isEqual(BaseWindowInfo info)
		{
			NewLevelInfo other = info as NewLevelInfo;
			return other != null && other.level == level;
		}
	}
}
