using UnityEngine;

/// <summary>
/// One language the game offers: its id for the server, its name and icon for the switch window,
/// and whether it can be chosen yet.
/// </summary>
public class LocaleObject
{
	public string id;
	public string displayName;
	public string iconName;
	public bool isEnabled;
	public SystemLanguage language;

	public LocaleObject(string id, SystemLanguage language, string displayName, string iconName, bool isEnabled)
	{
		this.id = id;
		this.language = language;
		this.displayName = displayName;
		this.iconName = iconName;
		this.isEnabled = isEnabled;
	}
}
