using UnityEngine;

/// <summary>
/// Switches the game's language from inside the game: the choice is kept on the device, and the
/// game restarts so the login sends it and the new texts load.
/// </summary>
public static class FCLocalizationGameSwitcher
{
	public static void SwitchLocaleFromGame(SystemLanguage language)
	{
		Singleton<LocalizationManager>.instance.SetLocale(language);
		GameModel.RestartGame();
	}
}
