	/*
	 * Base class for the settings window's social group buttons. SettingsWindow calls Init with
	 * its grid and calls UpdateView each time it is shown. Subclasses share the button field and
	 * the localization keys for the join, visit and community labels.
	 */
	using UnityEngine;
using RalviTraUtils;

public abstract class SocialGroupButtons : MonoBehaviour {
    public UIButton socialGroupButton;

    protected const string LOC_KEY_JOIN = "ET_CITY_SETTINGS_GROUP_JOIN";
    protected const string LOC_KEY_VISIT = "ET_CITY_SETTINGS_GROUP_VISIT";
    protected const string LOC_KEY_COMMUNITY = "ET_CITY_SETTINGS_COMUNITY";

    public abstract void Init(UIGrid parentGrid);
    public abstract void UpdateView();
}
