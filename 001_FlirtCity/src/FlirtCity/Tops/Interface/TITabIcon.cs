namespace FlirtCity.Tops.Interface
{
	/// <summary>
	/// A tab of the tops scene: the name of its top's panel icon, shown on its sprite.
	/// </summary>
	public class TITabIcon : TabIcon
	{
		public UISprite iconSprite;

		public string iconName { get; private set; }

		public void SetIcon(string name)
		{
			iconName = name;
			if (iconSprite != null)
			{
				iconSprite.spriteName = name;
			}
		}
	}
}
