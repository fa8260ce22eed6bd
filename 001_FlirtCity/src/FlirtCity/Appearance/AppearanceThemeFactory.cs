namespace FlirtCity.Appearance
{
	/// <summary>
	/// Hands out the look the interface currently uses. One theme is in use.
	/// </summary>
	public static class AppearanceThemeFactory
	{
		static readonly DefaultAppearanceTheme sTheme = new DefaultAppearanceTheme();

		public static IFriendSlotTheme GetCurrentFriendSlotTheme()
		{
			return sTheme;
		}

		public static ILabelTheme GetCurrentLabelTheme()
		{
			return sTheme;
		}
	}
}
