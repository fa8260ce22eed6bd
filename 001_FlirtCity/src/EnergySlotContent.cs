/*
 * Fills an energy item's info: instant items (duration 0) show their energy gain, timed ones show
 * a speedup value and a duration instead.
 */
using UnityEngine;

public class EnergySlotContent : BaseBuffSlotContent
{
    public BuffParameter energyParameter;
    public GameObject energySpeedParamRoot;
    public UILabel energySpeedupLabel;
    public UILabel timeLabel;

    public override void Init(Consumable data, Transform animContentParent, BuffSlot.E_State a_state)
    {
        base.Init(data, animContentParent, a_state);
        if (data.duration == 0)
        {
            energySpeedParamRoot.SetActive(false);
            energyParameter.gameObject.SetActive(true);
            energyParameter.UpdateAsEnergy(data.stats);
        }
        else
        {
            energySpeedParamRoot.SetActive(true);
            energyParameter.gameObject.SetActive(false);
            // In the timed case stats must have at least four entries; index 3 holds the speedup
            // text shown here.
            energySpeedupLabel.text = data.stats[3];
            timeLabel.text = data.duration.ToString();
        }
    }
}
