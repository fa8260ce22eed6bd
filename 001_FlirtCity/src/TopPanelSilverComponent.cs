/// <summary>
/// Silver counter; a click opens the silver section of the buff shop.
/// </summary>
public class TopPanelSilverComponent : TopPanelOneValueComponent
{
	public void OnClick()
	{
		SceneTeleporter.instance.GoByShortcut("BuffShop/silver");
	}

	protected override UserResource.EType getType()
	{
		return UserResource.EType.Silver;
	}

	protected override int getRealValue()
	{
		return User.instance.coin;
	}
}
