/*
 * Alternates two icons over two players' images and stops on the one chosen as the kill target.
 * RunAnimation places and draws both icons and starts playback once every draw has reported.
 * SetKillTarget names the icon to land on. The switch callbacks count switches and, when the stop
 * rule holds, hide the animation, call the completion callback and Stop. A non-null callback marks
 * a run in progress, so Stop makes later callbacks do nothing.
 */
using UnityEngine;

public class CheatKillPlayerChoosing : MonoBehaviour
{
    /// <summary>
    /// At least this many switches are counted before the animation may stop, even if the target is
    /// already known.
    /// </summary>
    private const int MIN_SWITCH_COUNT = 7;
    private const string MALE_ICON_NAME = "icon_bonus_3";
    private const string FEMALE_ICON_NAME = "icon_bonus_3_1";
    public Animation animationObject;
    public tk2dSprite icon1;
    public tk2dSprite icon2;
    private System.Action _onComplete;
    private bool _stopOnFirstIcon;
    private bool _waitForKillTarget;
    private int _switchCounter;
    private int _waitIconCounter;
    private Vector3 _iconsShift;


    /// <summary>
    /// The object's own local position is captured once and added as an offset to each icon's world
    /// position.
    /// </summary>
    private void Awake()
    {
        _iconsShift = transform.localPosition;
    }

    public void RunAnimation(Vector3 a_icon1Pos, Vector3 a_icon2Pos, System.Action a_onComplete, bool a_isMale)
    {
        _onComplete = a_onComplete;
        _switchCounter = 0;
        _waitIconCounter = 0;
        _waitForKillTarget = true;
        UpdateIcon(icon1, a_icon1Pos, a_isMale);
        UpdateIcon(icon2, a_icon2Pos, a_isMale);
        // Each icon adds 2, then subtracts 1 itself and 1 in its draw callback, so the count
        // reaches 0 only after both draws. If both draws completed inside DrawImage, the count is
        // 0 here and playback starts now; otherwise OnIconDrawed starts it.
        if (_waitIconCounter <= 0)
        {
            animationObject.gameObject.SetActive(true);
            animationObject.Play();
        }
    }

    public void SetKillTarget(bool a_first)
    {
        _waitForKillTarget = false;
        _stopOnFirstIcon = a_first;
    }

    public void Stop()
    {
        animationObject.gameObject.SetActive(false);
        animationObject.Stop();
        _onComplete = null;
    }

    private bool inGameMode
    {
        get
        {
            return _onComplete != null;
        }
    }

    private void OnShowingIcon1()
    {
        OnIconSwitched(true);
    }

    private void OnShowingIcon2()
    {
        OnIconSwitched(false);
    }


    private void OnIconSwitched(bool a_firstIconIsShowing)
    {
        if (!inGameMode)
        {
            return;
        }

        _switchCounter++;
        // Example: the target is the second icon; switches 1 to 6 are ignored, then the first
        // switch at or past 7 that shows the second icon ends the run.
        if (_waitForKillTarget || _switchCounter < MIN_SWITCH_COUNT || _stopOnFirstIcon != a_firstIconIsShowing)
        {
            return;
        }

        animationObject.gameObject.SetActive(false);
        _onComplete();
        Stop();
    }



    private void UpdateIcon(tk2dSprite a_icon, Vector3 a_pos, bool a_isMale)
    {
        a_icon.transform.position = a_pos + _iconsShift;
        _waitIconCounter += 2;
        CollectionManager.DrawImage(a_icon, a_isMale ? MALE_ICON_NAME : FEMALE_ICON_NAME, OnIconDrawed);
        _waitIconCounter--;
    }

    private void OnIconDrawed(tk2dBaseSprite a_sprite)
    {
        _waitIconCounter--;
        if (_waitIconCounter <= 0 && inGameMode)
        {
            animationObject.gameObject.SetActive(true);
            animationObject.Play();
        }
    }
}
