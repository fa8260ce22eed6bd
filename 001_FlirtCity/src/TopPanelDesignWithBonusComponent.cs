/*
 * Shows the gap between a tried design value and the player's current design, updated when
 * tryedDesign is set or player resources change.
 */
using UnityEngine;

public class TopPanelDesignWithBonusComponent : TopPanelStatComponent
{
    public UILabel bonusLabel;
	public UISprite backSprite;

    private int mTryedDesign;
    public int tryedDesign
    {
        get
        {
            return mTryedDesign;
        }

        set
        {
            mTryedDesign = value;
            UpdateBonusLabel();
        }
    }

    protected override void Init()
    {
        base.Init();

        UpdateBonusLabel();
		User.instance.OnResourcesChange += UpdateBonusLabel;
    }

    protected override void Clear()
    {
        User.instance.OnResourcesChange -= UpdateBonusLabel;
    }

    public void UpdateBonusLabel()
    {
        // Example: tried 15 and current 12 give a green "+3"; the back sprite moves to x 52 and
        // widens to 200. Zero tried or no gap hides the label and uses x 12, width 120.
        int diff = tryedDesign - User.instance.playerData.design;

        if (tryedDesign == 0 || diff == 0)
        {
            bonusLabel.gameObject.SetActive(false);
			backSprite.transform.SetPosX(12);
			backSprite.width = 120;
        }
        else
        {
            bonusLabel.gameObject.SetActive(true);
            if (diff > 0)
            {
                bonusLabel.color = Color.green;
                bonusLabel.text = "+" + diff;
            }
            else
            {
                bonusLabel.color = Color.red;
                bonusLabel.text = "" + diff;
            }
			backSprite.transform.SetPosX(52);
			backSprite.width = 200;
        }
    }

}
