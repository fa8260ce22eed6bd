using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Delayed and repeating callbacks on game time (Time.time), checked once a frame through
/// EventDispatcher.OnUpdate. A callback is known by its delegate, so Remove and HasCallback take
/// the same method that was added.
/// </summary>
public class Timer : Singleton<Timer>
{
	private class Entry
	{
		public Action call;
		public float dueTime;
		public float interval; // 0 for a one-time delay call
		public bool removed;
	}

	private List<Entry> mEntries = new List<Entry>();
	private EventDispatcher mDispatcher;

	/// <summary>Runs a_call once, a_delay seconds from now (on a later frame).</summary>
	public void AddDelayCall(Action a_call, float a_delay)
	{
		Add(a_call, a_delay, 0f);
	}

	/// <summary>Runs a_call every a_interval seconds until it is removed.</summary>
	public void AddTickTimer(Action a_call, float a_interval)
	{
		Add(a_call, a_interval, Mathf.Max(a_interval, 0.0001f));
	}

	public bool HasCallback(Action a_call)
	{
		foreach (Entry e in mEntries)
		{
			if (!e.removed && e.call == a_call)
				return true;
		}
		return false;
	}

	/// <summary>Removes every pending delay call and tick timer of a_call.</summary>
	public void Remove(Action a_call)
	{
		foreach (Entry e in mEntries)
		{
			if (e.call == a_call)
				e.removed = true;
		}
		mEntries.RemoveAll(e => e.removed);
	}

	private void Add(Action a_call, float a_delay, float a_interval)
	{
		if (a_call == null)
			return;
		Hook();
		mEntries.Add(new Entry { call = a_call, dueTime = Time.time + Mathf.Max(a_delay, 0f), interval = a_interval });
	}

	/// <summary>
	/// Follows the current dispatcher, which is made anew after the old one is destroyed; the calls
	/// pending on the destroyed one are dropped with it.
	/// </summary>
	private void Hook()
	{
		EventDispatcher dispatcher = SingletonBehaviour<EventDispatcher>.instance;
		if (ReferenceEquals(dispatcher, mDispatcher))
			return;
		if (!ReferenceEquals(mDispatcher, null))
		{
			mDispatcher.OnUpdate -= Tick;
			mEntries.Clear();
		}
		mDispatcher = dispatcher;
		mDispatcher.OnUpdate += Tick;
	}

	private void Tick()
	{
		float now = Time.time;
		// Calls due in the same frame run in the order they fell due (a stable sort keeps adding order for ties).
		Entry[] entries = mEntries.OrderBy(e => e.dueTime).ToArray();
		foreach (Entry e in entries)
		{
			if (e.removed || now < e.dueTime)
				continue;
			if (e.interval > 0f)
			{
				e.dueTime += e.interval;
				// A long frame does not make a tick timer fire several times in a row.
				if (e.dueTime <= now)
					e.dueTime = now + e.interval;
			}
			else
			{
				e.removed = true;
			}
			try
			{
				e.call();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		mEntries.RemoveAll(e => e.removed);
	}
}
