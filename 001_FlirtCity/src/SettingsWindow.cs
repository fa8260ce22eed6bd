/*
 * Settings window. It shows the player's name, photo, id and the app version; toggles sound, music
 * and notifications; and offers login or logout, help, support, language switching and social
 * links. init sets up the label theme, version, id, toggle overlays, the social group buttons
 * loaded from a resource prefab, and the language icon. onShow refreshes the photo, the
 * login/logout buttons, the group button labels, the name and the help button's visibility. Each
 * toggle flips its stored setting and shows its disable overlay while the setting is off. Several
 * actions close this window before opening another one.
 */
using winSystem;

using UnityEngine;
using RalviTraUtils;
using Social;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Hermit;

public class SettingsWindow : winSystem.BaseWindow
{
    const string INSTAGRAMM_URL = "https://instagram.com/example_game/";

    const string SOCIAL_GROUP_PREFAB_NAME = "SocialGroupButtons";
    public UILabel userNameLabel;
    public PhotoLoader photoLoader;
    public GameObject soundDisablePart;
    public GameObject musicDisablePart;
    public GameObject notificationDisablePart;

    public UILabel versionLabel;
    public UILabel idLabel;
    public GameObject helpButton;
    public GameObject loginButton;
    public GameObject logoutButton;
    public UITexture languageIcon;

    public override EType windowType { get { return EType.SettingsWindow; } }

    /// <summary>
    /// The theme is fetched from the factory on every access, not cached.
    /// </summary>
    private FlirtCity.Appearance.ILabelTheme labelTheme {
        get { return FlirtCity.Appearance.AppearanceThemeFactory.GetCurrentLabelTheme(); }
    }

    public UIGrid socialButtonsCont;
    public SocialGroupButtons groupButtonsScript;

    SystemLanguage mLocale;

    public void LogOut()
    {
        Singleton<GameModel>.instance.Logout();
    }

    public void Login()
    {
        // Without a real network login, this shows the coming-soon window and leaves this window
        // open.
        if (Singleton<SNManager>.instance.canLoginToRealNetwork) {
            Hermit.HermitLoginToNetwork.Run();

            Close();
        }
        else {
            winSystem.WinHelper.ShowComingSoonWindow();
        }
    }

    public void OpenHelp ()
    {
        Close();
        winSystem.WinHelper.ShowHelpWindow();
    }
    
    public void OpenSupport ()
    {
        Close();
        winSystem.WinHelper.ShowSupportWindow();
    }

    public void SwitchSound()
    {
        Settings.soundsEnabled = !Settings.soundsEnabled;
        soundDisablePart.SetActive(!Settings.soundsEnabled);
    }

    public void SwitchMusic()
    {
        Settings.musicEnabled = !Settings.musicEnabled;
        musicDisablePart.SetActive(!Settings.musicEnabled);
    }

    public void SwitchNotifications()
    {
        Settings.notificationsEnabled = !Settings.notificationsEnabled;
        notificationDisablePart.SetActive(!Settings.notificationsEnabled);
    }

    protected override void init()
    {
        labelTheme.ConfigureLabel(userNameLabel);
        versionLabel.text = "2.6.26";
        // The id line is the localized "ET_USER_ID" text, then " : ", then systemId, for example
        // "<label> : 12345".
        idLabel.text = Singleton<FCLocalization>.instance.GetStr("ET_USER_ID") + " : " + Singleton<User>.instance.playerData.systemId;

        notificationDisablePart.SetActive(!Settings.notificationsEnabled);
        soundDisablePart.SetActive(!Settings.soundsEnabled);
        musicDisablePart.SetActive(!Settings.musicEnabled);

        // Init group buttons:
        string groupsResourcePath = SNSettings.instance.GetSocialResourcePath(SOCIAL_GROUP_PREFAB_NAME);
        // The resource path comes from the social settings for this prefab name. The loaded prefab
        // must carry a SocialGroupButtons component, or the Init call below meets a null
        // reference.
        GameObject groupsPrefab = Resources.Load<GameObject>(groupsResourcePath);
        GameObject groupsGO = GameObjectUtils.AddChild(socialButtonsCont.gameObject, groupsPrefab, true);
        groupButtonsScript = groupsGO.GetComponent<SocialGroupButtons>();
        // Init receives the grid so buttons can be moved into it before Reposition lays them out.
        groupButtonsScript.Init(socialButtonsCont);
        socialButtonsCont.Reposition();
        
        InitLanguageIcon();
    }

    protected override void onShow(BaseWindowInfo info)
    {
        // The loader's second argument is 0 when sex is true and 1 otherwise.
        photoLoader.LoadPhoto(Singleton<User>.instance.playerData.photoUrl, Singleton<User>.instance.playerData.sex ? 0:1);
        UpdateLogInOutButtons();
        groupButtonsScript.UpdateView();

        // Name and surname are shown on separate lines.
        userNameLabel.text = Singleton<User>.instance.playerData.name + "\n" + Singleton<User>.instance.playerData.surname;
        gameObject.SetActive(true);

        helpButton.SetActive(Singleton<HelpInfo>.instance.hasData);
    }

    private void UpdateLogInOutButtons() {
        // Login is shown only outside social network mode, and logout only inside it.
        loginButton.SetActive(!SNManager.instance.socialNetworkMode);
        logoutButton.SetActive(SNManager.instance.socialNetworkMode);
    }

    private void InitLanguageIcon() {
        string localeIconName = Singleton<LocalizationManager>.instance.currentLocaleObject.iconName;
        languageIcon.mainTexture = Singleton<FCLocalization>.instance.iconManager.GetIcon(localeIconName);
    }

    public void OpenSwitchLocaleWindow() {
        winSystem.WinHelper.ShowSwithLocaleWindow();
    }

    public void OnClickInstagramm() {
        Application.OpenURL(INSTAGRAMM_URL);
    }
}
