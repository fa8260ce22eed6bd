/*
 * Shows a countdown label that is refreshed on every one-second tick of the shared Timer, reading
 * the remaining time from the function passed to StartTimer. When formatting reports a negative
 * time, the view logs it and deactivates itself, and later ticks skip it until StartTimer runs
 * again.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class BaseTimerView : MonoBehaviour 
{
	public UILabel timerLabel;
	private Func<int> mGetTime;

	private void Awake()
	{
		// Registered in Awake and removed in OnDestroy, so the tick keeps firing while the object
		// is inactive, which is why UpdateTime checks activeSelf.
		Singleton<Timer>.instance.AddTickTimer(UpdateTime, 1);
	}
	
	public void StartTimer(Func<int> getTimeFunc)
	{
		if(getTimeFunc == null)return;
		
		mGetTime = getTimeFunc;
		gameObject.SetActive(true);
		UpdateTime();
	}
	
	private void UpdateTime()
	{
		if(gameObject.activeSelf)
		{
			try
			{
				timerLabel.text = Singleton<FCLocalization>.instance.LocalizeTime(mGetTime(), true);
			}
			catch(StringUtils.NegativeTimeException exc)
			{
				UnityEngine.Debug.Log(exc.Message);
				gameObject.SetActive(false);
			}
		}
	}

	void OnDestroy()
	{
		Singleton<Timer>.instance.Remove(UpdateTime);
	}
}
