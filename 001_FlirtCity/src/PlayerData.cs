/// <summary>
/// Skill indices of the player's stats, in the order Player.GetTotalSkill reads them.
/// </summary>
public static class PlayerData
{
	public static class SkillType
	{
		public const int BEAUTY = 0;
		public const int INTELLIGENCE = 1;
		public const int STYLE = 2;
	}
}
