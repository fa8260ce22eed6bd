/*
 * Top-panel energy widget that shows "energy/max". It creates two views, for Energy and MaxEnergy,
 * that share one icon, so either change animates the same label. A one-second tick updates the
 * regeneration countdown, but only in the City scene. The countdown is shown only while energy is
 * below the maximum. Icons switch when energy is boosted.
 */
using UnityEngine;

using SoundsSystem;

public class TopPanelEnergyComponent : TopPanelOneValueComponent
{
    #region Fields
    public UISprite back;

    public UILabel timeLabel;
    public GameObject timeSection;
    public UISprite timerBack;

	public Color boostedColor = new Color(1f, 0.725f, 0f, 1f);

	private int mEnergyValue;
	private int mMaxEnergyValue;
	private bool mInit = false;

	private const string TIMER_ICON = "TopPanelBack_energy_clock";
	private const string BOOSTED_TIMER_ICON = "ClocksTimer";
    #endregion

    #region TopPanelEnergyComponent implementation
    /// <summary>
    /// -1 means no value has been seen yet, so the first value set never triggers a pulse.
    /// </summary>
    private int mLastEnergyValue = -1;
    private int mLastMaxEneryValue = -1;
    #endregion

    #region TopPanelOneValueComponent implementation
    protected override UserResource.EType getType()
    {
        return UserResource.EType.Energy;
    }

    protected override void Init()
    {
        // mInit stops the recovery sound from playing on the first UpdateTime after Init.
        mInit = true;
		UpdateTime();
        Timer.instance.AddTickTimer(UpdateTime, 1.0f);

		UpdateIcon();
    }

    protected override void Clear()
    {
        Timer.instance.Remove(UpdateTime);
    }
    #endregion

    #region Public methods
    public void OpenEnergyShop()
    {
        SceneTeleporter.instance.GoByShortcut("BuffShop/energy");
    }
    #endregion

    #region TopPanelOneValueComponent implementation
    protected override TopPanelResourceView[] CreateViews()
    {
        var ret = new TopPanelResourceView[2];
        // The Energy view reads the current energy and the MaxEnergy view reads the maximum.
        ret[0] = new TopPanelResourceView(UserResource.EType.Energy, this.icon, this.SetEnergyValue, this.getRealValue);
        ret[1] = new TopPanelResourceView(UserResource.EType.MaxEnergy, this.icon, this.SetMaxEnergyValue, this.GetMaxEnergyValue);
        return ret;
    }

    #endregion

    #region Private methods
    private void SetEnergyValue(int value, bool useAditionalAnims)
    {
        mEnergyValue = value;
        mMaxEnergyValue = GetMaxEnergyValue();

        // The label is not set here; the update is queued through EventDispatcher.
        EventDispatcher.instance.AddSingleCall(UpdateValueLabel, false);
        // A pulse plays only when the value rises above the previous one.
        if (mLastEnergyValue < value && mLastEnergyValue != -1)
        {
            PlayPulseAnimation(useAditionalAnims);
        }

        mLastEnergyValue = value;
    }

    private void SetMaxEnergyValue(int value, bool useAditionalAnims)
    {
        mMaxEnergyValue = value;
        mEnergyValue = this.getRealValue();
        EventDispatcher.instance.AddSingleCall(UpdateValueLabel, false);
        if (mLastMaxEneryValue < value && mLastMaxEneryValue != -1)
        {
            PlayPulseAnimation(useAditionalAnims);
        }

        mLastMaxEneryValue = value;
    }

    protected override int getRealValue()
    {
        return User.instance.energy;
    }

    private int GetMaxEnergyValue()
    {
        return User.instance.maxEnergy;
    }

    private void UpdateValueLabel()
    {
        this.valueLabel.text = mEnergyValue + "/" + mMaxEnergyValue;
        UpdateIcon();
    }

    private void UpdateTime()
	{
		if (!SceneTeleporter.instance.IsCurrentScene("City"))
		{
			return;
		}

		// Below the maximum, the countdown is shown, in boostedColor while boosted.
		if (User.instance.maxEnergy > User.instance.energy)
		{
			timeLabel.color = User.instance.isEnergyBoosted ? boostedColor : Color.white;
			timeLabel.text = FCLocalization.instance.LocalizeTime((int)User.instance.timeToNextEnergy);

			if (!timeSection.activeSelf)
			{
				timeSection.SetActive(true);
			}
		}
		else if (timeSection.activeSelf)
		{
			// The recovery sound plays when the countdown hides after refilling, except on the
			// first tick.
			if (!mInit)
			{
				SoundHelper.PlayInteractSound(E_InteractEvents.Recover_energy);
			}
			timeSection.SetActive(false);
		}

		mInit = false;
	}

	private void UpdateIcon()
	{
		if (User.instance.isEnergyBoosted)
		{
			this.icon.spriteName = "EnergyBoost";
			this.icon.MakePixelPerfect();

			this.timerBack.spriteName = BOOSTED_TIMER_ICON;
			this.timerBack.MakePixelPerfect();
		}
		else
		{
			this.icon.spriteName = "icon_lightning";
			this.icon.MakePixelPerfect();

			this.timerBack.spriteName = TIMER_ICON;
			this.timerBack.MakePixelPerfect();
		}
	}
    #endregion
}
