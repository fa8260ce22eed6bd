/*
 * Renders one day of the daily bonus track from the reward table: ticket and optional gold amounts
 * and a day number label. Its colours and markers depend on whether the day is active, whether it
 * is the last one, and whether the slot is a gold slot.
 */
using UnityEngine;

public class DailyBonusSlot : MonoBehaviour
{
    public UISprite backSprite;
    public UISprite arrowSprite;
    public UILabel dayLanguagelabel;
    public UILabel ticketsLabel;
    public UILabel goldLabel;
    public GameObject sunLight;
    public GameObject doneCheck;
    public bool gold;

    /// <summary>
    /// Two colour pairs: the gold pair applies when gold is set and the other pair otherwise, each
    /// with an active shade and a grey shade.
    /// </summary>
    static Color normalGoldBackColor = new Color32(202, 54, 143, 255);
    static Color normalBackColor = new Color32(62, 176, 255, 255);
    static Color greyBackColor = new Color32(28, 136, 182, 255);
    static Color greyGoldBackColor = new Color32(132, 25, 94, 255);

    public void UpdateView(int aDayIndex, bool aIsActive, bool a_last)
    {
        DailyBonus.DayReward_t reward = Singleton<DailyBonus>.instance.GetDayReward(aDayIndex);

        ticketsLabel.text = "+" + reward.tickets;
        // goldLabel can be left unassigned on slots that have no gold field.
        if (goldLabel != null)
            goldLabel.text = "+" + reward.gold;
        // Day indices are zero-based, so index 0 is shown as day 1.
        dayLanguagelabel.text = (aDayIndex + 1) + " " + Singleton<FCLocalization>.instance.GetStr("ET_DAY");

        Color color;
        if (gold)
        {
            color = aIsActive ? normalGoldBackColor : greyGoldBackColor;
        }
        else
        {
            color = aIsActive ? normalBackColor : greyBackColor;
            // Only non-gold slots recolour the arrow; gold slots leave it as it is.
            arrowSprite.color = color;
        }

        // The check mark appears only on active days that are neither last nor gold; an active
        // last day shows the glow and the animation instead.
        if (aIsActive && !a_last && !gold)
        {
            doneCheck.SetActive(true);
        }
        else
        {
            doneCheck.SetActive(false);
        }
        backSprite.color = color;

        // The glow marks the last day and every gold slot, whether active or not.
        if (a_last || gold)
        {
            sunLight.SetActive(true);
        }
        else
        {
            sunLight.SetActive(false);
        }

        if (a_last)
        {
            gameObject.GetComponent<Animation>().Play("DailyBonusActive");
        }
    }
}
