using System;
using System.Collections.Generic;

/// <summary>
/// A set of named locks; OnUnlocked fires when an Unlock releases the last one held.
/// A lock taken as single is held once whatever the number of Lock calls; otherwise each Lock
/// needs its own Unlock.
/// </summary>
public class MultipleLock
{
	private readonly Dictionary<string, int> mLocks = new Dictionary<string, int>();

	public event Action OnUnlocked;

	public void Lock(string key, bool single = false)
	{
		int count;
		mLocks.TryGetValue(key, out count);
		mLocks[key] = single ? 1 : count + 1;
	}

	/// <summary>
	/// Unlocking a key not held does nothing.
	/// </summary>
	public void Unlock(string key, bool single = false)
	{
		int count;
		if (!mLocks.TryGetValue(key, out count)) return;
		count = single ? 0 : count - 1;
		if (count > 0)
		{
			mLocks[key] = count;
			return;
		}
		mLocks.Remove(key);
		if (mLocks.Count == 0 && OnUnlocked != null) OnUnlocked();
	}

	/// <summary>
	/// Drops every lock without firing OnUnlocked; handlers stay.
	/// </summary>
	public void Reset()
	{
		mLocks.Clear();
	}
}
