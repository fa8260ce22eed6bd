/// <summary>
/// Counter of one player stat, chosen in the scene: a skill, experience, level or house design.
/// </summary>
public class TopPanelStatComponent : TopPanelOneValueComponent
{
	public UserResource.EType statType = UserResource.EType.HouseDesign;

	protected override UserResource.EType getType()
	{
		return statType;
	}

	protected override int getRealValue()
	{
		Player player = User.instance.playerData;
		switch (statType)
		{
			case UserResource.EType.Beauty: return player.GetTotalSkill(PlayerData.SkillType.BEAUTY);
			case UserResource.EType.Intelligence: return player.GetTotalSkill(PlayerData.SkillType.INTELLIGENCE);
			case UserResource.EType.Style: return player.GetTotalSkill(PlayerData.SkillType.STYLE);
			case UserResource.EType.Exp: return User.instance.exp;
			case UserResource.EType.Level: return player.level;
			case UserResource.EType.HouseDesign: return player.design;
		}
		return 0;
	}
}
