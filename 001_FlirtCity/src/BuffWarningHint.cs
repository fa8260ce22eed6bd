/*
 * Pops up a timed hint that a stat is too low or energy is full. ShowHint activates the object,
 * sets the localized text and shows the one matching icon, and Update hides it again once
 * displayTime has run down.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Time = UnityEngine.Time;


public class BuffWarningHint : MonoBehaviour
{
    public enum E_Type
    {
        Beauty = 0,
        Iq = 1,
        Style = 2,
        Energy = 3,
        EnergyFull = 4
    }

    public UILabel hintLabel;

    public UISprite beautyIcon;
    public UISprite iqIcon;
    public UISprite styleIcon;
    public UISprite energyIcon;

    /// <summary>
    /// Seconds left before the hint hides itself; counted down only while the object is active,
    /// since Update does not run otherwise, and reset to 10 by HideHint.
    /// </summary>
    public float displayTime = 10f;

    void Update()
    {
        if (displayTime > 0f)
            displayTime -= Time.deltaTime;
        else
            HideHint();
    }

    public void ShowHint(E_Type a_type)
    {
        gameObject.SetActive(true);

        HideIcons();
        // Only EnergyFull gets its own text; every other type uses the not-enough-skills text.
        string locKey = (a_type == E_Type.EnergyFull) ? "ET_ENERGY_FULL" : "ET_NOT_ENOUGH_SKILLS";
        hintLabel.text = Singleton<FCLocalization>.instance.GetStr(locKey);

        switch (a_type)
        {
            case E_Type.Beauty:
                beautyIcon.gameObject.SetActive(true);
                break;

            case E_Type.Iq:
                iqIcon.gameObject.SetActive(true);
                break;

            case E_Type.Style:
                styleIcon.gameObject.SetActive(true);
                break;

            case E_Type.Energy:
            // Both energy cases share the energy icon; only the label tells them apart.
            case E_Type.EnergyFull:
                energyIcon.gameObject.SetActive(true);
                break;

            default:
                Debug.LogException(new Exception("Buff parameter type not found"));
                break;
        }
    }

    public void HideHint()
    {
        HideIcons();
        gameObject.SetActive(false);
        displayTime = 10f;
    }

    void HideIcons()
    {
        // Every icon is switched off first so the icon of an earlier hint never stays visible.
        var uispriteList = new System.Collections.Generic.List<UISprite> { beautyIcon, iqIcon, styleIcon, energyIcon };
        foreach (UISprite iconUI in uispriteList)
            iconUI.gameObject.SetActive(false);
    }
}
