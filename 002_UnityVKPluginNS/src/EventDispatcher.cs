using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Forwards the engine's frame, pause, scene-load and quit to plain events, and runs "single
/// calls": a callback added any number of times before the end of the frame runs once, in
/// LateUpdate. Weak single calls (added with a_strong false) are dropped by ClearWeekCalls when
/// the game changes scene or restarts.
/// </summary>
public class EventDispatcher : SingletonBehaviour<EventDispatcher>
{
	private struct SingleCall
	{
		public Action call;
		public bool strong;
	}

	private static bool sAppQuitting;

	public event Action OnUpdate;
	public event Action<bool> OnAppPaused;
	public event Action OnLevelLoaded;

	private List<SingleCall> mSingleCalls = new List<SingleCall>();

	/// <summary>Set once the application starts quitting; singletons may already be gone.</summary>
	public static bool appQuitting
	{
		get { return sAppQuitting; }
	}

	protected override void init()
	{
		SceneManager.sceneLoaded += HandleSceneLoaded;
	}

	protected override void clear()
	{
		SceneManager.sceneLoaded -= HandleSceneLoaded;
	}

	/// <summary>Queues a_call for this frame's LateUpdate unless it is queued already.</summary>
	public void AddSingleCall(Action a_call, bool a_strong = false)
	{
		if (a_call == null)
			return;
		for (int i = 0; i < mSingleCalls.Count; i++)
		{
			if (mSingleCalls[i].call == a_call)
			{
				if (a_strong && !mSingleCalls[i].strong)
					mSingleCalls[i] = new SingleCall { call = a_call, strong = true };
				return;
			}
		}
		mSingleCalls.Add(new SingleCall { call = a_call, strong = a_strong });
	}

	public void RemoveSingleCall(Action a_call)
	{
		mSingleCalls.RemoveAll(c => c.call == a_call);
	}

	/// <summary>Drops the queued single calls that were added as weak.</summary>
	public void ClearWeekCalls()
	{
		mSingleCalls.RemoveAll(c => !c.strong);
	}

	private void Update()
	{
		Raise(OnUpdate);
	}

	private void LateUpdate()
	{
		if (mSingleCalls.Count == 0)
			return;
		// Calls queued while these run wait for the next frame.
		SingleCall[] calls = mSingleCalls.ToArray();
		mSingleCalls.Clear();
		foreach (SingleCall c in calls)
			Raise(c.call);
	}

	private void OnApplicationPause(bool a_paused)
	{
		if (OnAppPaused == null)
			return;
		foreach (Action<bool> handler in OnAppPaused.GetInvocationList())
		{
			try
			{
				handler(a_paused);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	private void OnApplicationQuit()
	{
		sAppQuitting = true;
	}

	private void HandleSceneLoaded(UnityEngine.SceneManagement.Scene a_scene, LoadSceneMode a_mode)
	{
		Raise(OnLevelLoaded);
	}

	/// <summary>Each handler runs on its own, so one that throws does not stop the others.</summary>
	private static void Raise(Action a_event)
	{
		if (a_event == null)
			return;
		foreach (Action handler in a_event.GetInvocationList())
		{
			try
			{
				handler();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
