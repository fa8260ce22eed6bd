/*
 * Renders one stats row: an icon from either an NGUI atlas sprite or a tk2d sprite, a base label,
 * a bonus label and an optional cross. Labels whose text IsEmptyOrZero accepts are hidden, and the
 * shorter overload shows the bonus in white.
 */
using UnityEngine;

public class ParametersWindowSlot : MonoBehaviour
{
    private const float ICON_SCALE = 0.76f;
    private const int DEF_ICON_HEIGHT = 64;

    public UISprite icon;
    public tk2dSprite tk2dIcon;
    public UILabel baseLabel;
    public UILabel bonusLabel;
    public GameObject cross;

    public void Show(string iconName, bool uiIcon, string baseText, string bonusText, bool crosed = false, int baseTextMaxLength = 200)
    {
        Show(iconName, uiIcon, baseText, bonusText, Color.white, crosed, baseTextMaxLength);
    }

    public void Show(string iconName, bool uiIcon, string baseText, string bonusText, Color bonusTextColor, bool crosed = false, int baseTextMaxLength = 200)
    {
        if (uiIcon)
        {
            icon.gameObject.SetActive(true);
            tk2dIcon.gameObject.SetActive(false);
            icon.spriteName = iconName;
            icon.MakePixelPerfect();
            // The UI icon is resized to 64 high, keeping its aspect: a pixel-perfect 32×48 sprite
            // scales by 64/48 and becomes 42×64 after truncation, then the transform scales it by
            // 0.76.
            float scale = DEF_ICON_HEIGHT / (float)icon.height;

            icon.height = DEF_ICON_HEIGHT;
            icon.width = (int)(icon.width * scale);
            icon.transform.localScale = new Vector3(ICON_SCALE, ICON_SCALE, 1f);

        }
        else
        {
            icon.gameObject.SetActive(false);
            tk2dIcon.gameObject.SetActive(true);
            CollectionManager.DrawImage(tk2dIcon, iconName, null);
        }

        if (StringUtils.IsEmptyOrZero(baseText))
        {
            baseLabel.gameObject.SetActive(false);
        }
        else
        {
            baseLabel.gameObject.SetActive(true);
            // The label first sizes to its text. A single deferred call then switches it to
            // shrinking and caps its width at baseTextMaxLength, so short text keeps its natural
            // width and long text shrinks to fit.
            baseLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            baseLabel.text = baseText;
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(() => 
			{
	            baseLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
	            if (baseLabel.width > baseTextMaxLength)
	            {
	                baseLabel.width = baseTextMaxLength;
	            }
			});
        }

        if (StringUtils.IsEmptyOrZero(bonusText))
        {
            bonusLabel.gameObject.SetActive(false);
        }
        else
        {
            bonusLabel.gameObject.SetActive(true);
            bonusLabel.text = bonusText;
            bonusLabel.color = bonusTextColor;
        }

        cross.SetActive(crosed);
    }
}
