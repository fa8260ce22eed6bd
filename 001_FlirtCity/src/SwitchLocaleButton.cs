/*
 * One language entry in the locale switch window. It shows the name and icon, puts a check mark on
 * the current game locale, and dims disabled locales to alpha 0.4. Clicking the current locale
 * does nothing. Any other click calls the callback with the locale and this button's GameObject,
 * which the window uses to attach a hint.
 */
using System;
using UnityEngine;

public class SwitchLocaleButton : MonoBehaviour {
    private const float ENABLED_ALPHA_VALUE = 1f;
    private const float DISABLED_ALPHA_VALUE = 0.4f;
    
    public UILabel languageName;
    public UITexture languageIcon;
    public GameObject checkIcon;

    private bool mIsActive;
    private LocaleObject mCurrentLocale;

    private Action<LocaleObject,GameObject> OnClickCallback;

    public void Init(LocaleObject locale, bool isCurrentGameLocale, Action<LocaleObject,GameObject> OnClick) {
        languageName.text = locale.displayName;
        mIsActive = isCurrentGameLocale;
        checkIcon.SetActive(mIsActive);
        OnClickCallback = OnClick;
        // mCurrentLocale must be set before InitLanguageIcon and SetAlpha, because both read it.
        mCurrentLocale = locale;
        InitLanguageIcon();
        SetAlpha();
    }

    public void OnButtonClick() {
        if (mIsActive) {
            return;
        }

        SaveCalls.Call(OnClickCallback, mCurrentLocale, gameObject);
    }

    private void SetAlpha() {
        languageName.color = GetColor();
        languageIcon.color = GetColor();
    }

    private void InitLanguageIcon() {
        languageIcon.mainTexture = Singleton<FCLocalization>.instance.iconManager.GetIcon(mCurrentLocale.iconName);
    }

    private Color GetColor() {
        return new Color(1f, 1f, 1f, (mCurrentLocale.isEnabled ? ENABLED_ALPHA_VALUE : DISABLED_ALPHA_VALUE));
    }
}
