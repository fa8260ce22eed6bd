/*
 * Lists the available languages and handles switching. onShow rebuilds the grid with one button
 * per locale and marks the current one. Choosing a disabled locale shows a "coming soon" hint on
 * that button, and the hint's callback destroys it. Choosing an enabled locale stores the language
 * and asks for confirmation: "yes" switches the locale through the game switcher, and "no" closes
 * the active window.
 */
using UnityEngine;
using winSystem;
using RalviTraUtils;

public class SwitchLocaleWindow : winSystem.BaseWindow {
    public UIGrid grid;
    public PopUpHint popUpHint;
    public SwitchLocaleButton buttonPrefab;

    /// <summary>
    /// Holds the chosen language between the confirmation dialog and its "yes" callback.
    /// </summary>
    private SystemLanguage mLanguageToSwitchOn;

    public override BaseWindow.EType windowType
    {
        get { return EType.SwitchLocaleWindow; }
    }

    protected override void onShow(BaseWindowInfo info)
    {
        // Old buttons are cleared first so showing the window again does not duplicate the
        // entries.
        GameObjectUtils.ClearChildren(grid.gameObject);
        foreach(LocaleObject locale in Singleton<LocalizationManager>.instance.availableLanguages) {
            SwitchLocaleButton butObj = GameObjectUtils.AddChild<SwitchLocaleButton>(grid.gameObject, buttonPrefab);
            butObj.Init(locale, Singleton<LocalizationManager>.instance.currentLocale == locale.language, SwitchLocale);
        }
        grid.Reposition();
    }

    private void SwitchLocale(LocaleObject locale, GameObject button) {
        if (!locale.isEnabled) {
            var hint = GameObjectUtils.AddChild<PopUpHint>(button, popUpHint);
            hint.ShowMessage(Singleton<FCLocalization>.instance.GetStr("ET_WILL_BE_AVAILABLE_SOON"), ClearNotifications);
            return;
        }
        SwitchLocale(locale.language);
    }

    private void ClearNotifications(PopUpHint hint) {
        Destroy(hint.gameObject);
    }

    private void SwitchLocale(SystemLanguage locale) {
        mLanguageToSwitchOn = locale;
        WinHelper.ShowInfoMessageWithAction(
            "ET_CHANGE_LOCALE",
            "ET_YES", ChangeLocaleAndRestart, ModalDialogButtonData.EColor.Green,
            "ET_NO", CancelLocaleSwitch, ModalDialogButtonData.EColor.Red
        );
    }

    private void CancelLocaleSwitch() {
        WinManager.instance.CloseActiveWindow();
    }

    private void ChangeLocaleAndRestart() {
        FCLocalizationGameSwitcher.SwitchLocaleFromGame(mLanguageToSwitchOn);
    }
}
