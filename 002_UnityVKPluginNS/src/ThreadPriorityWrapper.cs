/*
 * Lets several named callers each request a background loading priority and applies the highest
 * one to Application.backgroundLoadingPriority. Every set or successful removal recomputes the
 * winner from all labels, and when none remain the priority returns to Normal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThreadPriorityWrapper : Singleton<ThreadPriorityWrapper>
{
	Dictionary<string, int> mPriorities;

	public ThreadPriorityWrapper()
	{
		mPriorities = new Dictionary<string, int>();
	}

	public void SetPriorty(string label, ThreadPriority priority)
	{
		int priorityInt = (int)priority;
		// Setting an existing label overwrites its earlier request.
		mPriorities[label] = priorityInt;

		UpdatePriority();
	}

	public void RemovePriority(string label, bool strict = true)
	{
		bool isRemoved = mPriorities.Remove(label);
		if (isRemoved == false)
		{
			if (strict)
			{
				// Logs the exception rather than throwing it, so the caller continues.
				Debug.LogException(new Exception("[ThreadPriorityWrapper] label doesn't exist: " + label));
			}
		}
		else
		{
			UpdatePriority();
		}
	}

	void UpdatePriority()
	{
		if (mPriorities.Count == 0)
		{
			Debug.Log("[ThreadPriorityWrapper] no priority labels. Set default priority");
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
		}
		else
		{
			// Starts at 0 and takes only strictly greater values, so among ties the first one
			// enumerated keeps its label; if every label asks for Low, whose value is 0, none is
			// picked and the log shows an empty label with Low applied.
			string label = string.Empty; 
			int priority = 0;
			
			foreach (var keyValue in mPriorities)
			{
				if (priority >= keyValue.Value)
					continue;

				label = keyValue.Key;
				priority = keyValue.Value;
			}
			Debug.Log(string.Format("[ThreadPriorityWrapper] set prority. Label: {0}. Priority: {1}", label, priority));
			Application.backgroundLoadingPriority = (ThreadPriority)priority;
		}
	}
}
