/*
 * Lays out a super action's effect: a signed value label, an optional icon and an optional points
 * label, with the value label anchored to small or big bounds depending on which of these are
 * shown.
 */
using UnityEngine;


namespace FlirtCity.BuffShop
{
public class CheatInfoParams : MonoBehaviour
{
    public GameObject parameterIcon;
    public UILabel pointsLabel;
    public UILabel parameterLabel;

    public Transform bigLabelBounds;
    public Transform smallLabelBounds;

    public void SetData(SuperAction superAction)
    {
        // Only score counts as positive; every other effect gets a minus, e.g. effectValue 5 shows
        // -5.
        if (isPositiveEffect(superAction.effect))
            parameterLabel.text = "+" + superAction.effectValue;
        else
            parameterLabel.text = "-" + superAction.effectValue;

        bool showIcon = needToShowIcon(superAction.effect);
        bool showPoints = needToShowPointsLabel(superAction.effect);

        // small - icon
        // big - label
        Transform labelLeftSide   = showIcon   ? smallLabelBounds : bigLabelBounds;
        // Example: kill shows the icon but no points, so the right anchor uses the small bounds
        // and the bottom anchor the big ones; petard uses small for both; score uses big for the
        // right and small for the bottom.
        Transform labelBottomSide = showPoints ? smallLabelBounds : bigLabelBounds;

        parameterLabel.bottomAnchor.Set(labelBottomSide, 0f, 0f);
        parameterLabel.rightAnchor.Set(labelLeftSide, 1f, 0f);

        pointsLabel.gameObject.SetActive(showPoints);
        pointsLabel.rightAnchor.Set(labelLeftSide, 1f, 0f);

        // ResetAnchors makes the new targets take effect after the Set calls above.
        pointsLabel.ResetAnchors();
        parameterLabel.ResetAnchors();

        parameterIcon.SetActive(showIcon);
    }

    static bool isPositiveEffect(SuperAction.EEffect effect)
    {
        return effect == SuperAction.EEffect.score;
    }

    static bool needToShowIcon(SuperAction.EEffect effect)
    {
        return effect == SuperAction.EEffect.kill ||
               effect == SuperAction.EEffect.petard;
    }

    static bool needToShowPointsLabel(SuperAction.EEffect effect)
    {
        // other effects are - points
        return effect != SuperAction.EEffect.kill;
    }
}

}
