using UnityEngine;
using SimpleJSON;
using System;

public class UserEnergy
{
	public DateTime		mInitTimestamp;

	private float		newEnergyStartTime		;
	private Action		m_OnValueUpdated;
	private int			boostEndIn;

	public float		timeToNextEnergy		{ get; private set; }
	public int			energy					{ get; private set; }
	public int			maxEnergy				{ get; private set; }
	//how many seconds left for energy boost end
	public int currentBoostEndTime
	{
		// Seconds left equals the boost length minus the time since the boost was parsed, e.g. 600
		// − 120 = 480; it goes negative once the boost ends.
		get { return (int)((Convert.ToDouble(boostEndIn)) - TimeUtils.GetTimeDifference(mInitTimestamp)); }
	}

	public UserEnergy(Action aOnValueUpdated)
	{
		m_OnValueUpdated = aOnValueUpdated;
		Timer.instance.AddTickTimer(onTick, 1.0f);
		EnergyNotification.Init(getTimeForFullEnergy);
	}

	/// <summary>
	/// Parses the finish show.
	/// </summary>
	/// <param name="aJson"> The json. </param>
	public void ParseFinishShow(JSONNode aJson)
	{
		if (JsonUtils.HasKey(aJson, "energy"))
		{
			maxEnergy = aJson["energy"].AsInt;
			// Energy is raised to at least the new maximum, so finishing a show refills it.
			energy    = Mathf.Max(maxEnergy, energy);
			m_OnValueUpdated();
		}
	}

	/// <summary>
	/// Parses the energy.
	/// </summary>
	/// <param name="aJson"> The json. </param>
	public void Parse(JSONNode aJson)
	{
		if (JsonUtils.HasKey(aJson, "maxEnergy"))
		{
			maxEnergy = aJson["maxEnergy"].AsInt;
		}
		JSONNode energyJson = aJson["energy"];
		
		energy = energyJson["energy"].AsInt;

		if ( JsonUtils.HasKey(energyJson, "nextAfter") )
		{
			timeToNextEnergy = energyJson["nextAfter"].AsInt;
		}

		// Back-dates the start of the current tick so the next unit arrives in timeToNextEnergy
		// seconds; e.g. timeEnergy 300 and nextAfter 120 puts the start 180 seconds ago.
		newEnergyStartTime = Time.realtimeSinceStartup - (Settings.timeEnergy - timeToNextEnergy);
		m_OnValueUpdated();
	}

	public void ParseBoost( JSONNode aJson )
	{
		var remaining = currentBoostEndTime;
		mInitTimestamp = DateTime.UtcNow;
		var boostTime = aJson["endIn"].AsInt;
		// A shorter boost never replaces the time left on a longer one; the timestamp is reset regardless.
		boostEndIn = Math.Max(remaining, boostTime);
	}

	private float getTimeForFullEnergy()
	{
		if (energy >= maxEnergy)
		{
			return 0;
		}
		int maxItems = maxEnergy - energy;
		// Time until full: the pending unit plus a full period per remaining unit, e.g. 3 missing,
		// 300 s period, 50 s left gives 650.
		return (maxItems - 1) * Settings.timeEnergy + timeToNextEnergy;
	}

	private void onTick()
	{
		if (energy >= maxEnergy)
			return;

		timeToNextEnergy = Settings.timeEnergy - (Time.realtimeSinceStartup - newEnergyStartTime);
		if (timeToNextEnergy > 0)
			return;

		// Covers ticks missed during pauses: 400 seconds overdue with a 300-second period adds 2
		// energy, never past the maximum.
		int newEngergyCount = Mathf.CeilToInt(Mathf.Abs(timeToNextEnergy) / Settings.timeEnergy);
		
		energy = Mathf.Min(maxEnergy, energy + newEngergyCount);
		// The leftover fraction is dropped; the next period starts fresh now.
		timeToNextEnergy = Settings.timeEnergy;
		newEnergyStartTime = Time.realtimeSinceStartup;

		m_OnValueUpdated();
		RequestBehaviour.instance.Send(RequestBehaviour.Requests.getCurrentUser);
	}

	public void Reset()
	{
		this.timeToNextEnergy = 0;
		this.energy = 0;
		this.maxEnergy = 0;
		this.newEnergyStartTime = 0;
		this.boostEndIn = 0;
		this.mInitTimestamp = DateTime.UtcNow;
	}
}
