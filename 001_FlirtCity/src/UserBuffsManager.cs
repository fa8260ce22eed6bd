using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's active buffs. Each buff's length counts down in real time; a buff whose time is
/// out is dropped. OnBuffsChange fires when the list changes, OnBuffsUpdate once a second while
/// buffs run.
/// </summary>
public class UserBuffsManager
{
	private const float UPDATE_PERIOD = 1f;

	private List<User.Buff> mBuffs = new List<User.Buff>();
	private float mTimeToUpdate;
	private bool mSubscribed;

	public event Action OnBuffsUpdate;
	public event Action OnBuffsChange;

	public void Init()
	{
		mTimeToUpdate = UPDATE_PERIOD;
		new BuffNotification().Init();
	}

	public void Add(User.Buff buff)
	{
		if (buff == null)
			return;
		mBuffs.Add(buff);
		UpdateSubscription();
		SaveCalls.Call(OnBuffsChange);
	}

	public List<User.Buff> GetActiveBuffs()
	{
		return new List<User.Buff>(mBuffs);
	}

	public bool CheckBuffIsActive(int buffId)
	{
		string id = buffId.ToString();
		for (int i = 0; i < mBuffs.Count; i++)
		{
			if (mBuffs[i].id == id && mBuffs[i].length > 0)
				return true;
		}
		return false;
	}

	private void UpdateSubscription()
	{
		bool needed = mBuffs.Count > 0;
		if (needed == mSubscribed)
			return;
		mSubscribed = needed;
		if (needed)
			SingletonBehaviour<EventDispatcher>.instance.OnUpdate += OnUpdate;
		else
			SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= OnUpdate;
	}

	private void OnUpdate()
	{
		float delta = Time.deltaTime;
		bool changed = false;
		for (int i = mBuffs.Count - 1; i >= 0; i--)
		{
			mBuffs[i].length -= delta;
			if (mBuffs[i].length <= 0)
			{
				mBuffs.RemoveAt(i);
				changed = true;
			}
		}

		mTimeToUpdate -= delta;
		bool tick = mTimeToUpdate <= 0;
		if (tick)
			mTimeToUpdate = UPDATE_PERIOD;

		UpdateSubscription();
		if (changed)
			SaveCalls.Call(OnBuffsChange);
		if (tick)
			SaveCalls.Call(OnBuffsUpdate);
	}

	/// <summary>
	/// Drops the buffs (the server's events give them again); listeners stay.
	/// </summary>
	public void Reset()
	{
		bool hadBuffs = mBuffs.Count > 0;
		mBuffs.Clear();
		UpdateSubscription();
		if (hadBuffs)
			SaveCalls.Call(OnBuffsChange);
	}
}
