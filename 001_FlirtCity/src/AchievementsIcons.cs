/// <summary>
/// Sprite names of achievement icons: one per achievement and level, "achievement_&lt;id&gt;_&lt;level&gt;"
/// (level 0, not earned, uses the level 1 picture).
/// </summary>
public static class AchievementsIcons
{
	public static string GetSpriteName(int id, int level)
	{
		if (id <= 0)
		{
			return string.Empty;
		}
		return "achievement_" + id + "_" + (level < 1 ? 1 : level);
	}
}
