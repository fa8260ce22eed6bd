using UnityEngine;

/// <summary>
/// Switches the game's language from inside the game: the choice is kept on the device and told
/// to the server (which names the player's language at login), then the game restarts so the new
/// texts load.
/// </summary>
public static class FCLocalizationGameSwitcher
{
	public static void SwitchLocaleFromGame(SystemLanguage language)
	{
		LocalizationManager manager = Singleton<LocalizationManager>.instance;
		manager.SetLocale(language);
		RequestBehaviour requests = SingletonBehaviour<RequestBehaviour>.instance;
		requests.Send(RequestBehaviour.Requests.changeLanguage, null, manager.currentLocaleObject.id);
		requests.WaitForAllRequestsComplete(GameModel.RestartGame);
	}
}
