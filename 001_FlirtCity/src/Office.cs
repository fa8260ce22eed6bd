/*
 * Tracks the jobs the office offers and the one active job, whose end is stored as a local
 * real-time moment. Jobs come from ParseJobs and the active job from ParseActiveWork or StartWork;
 * remaining time, readiness and the price to finish early are all worked out from that moment. An
 * activeWorkId of -1 means no job.
 */
using System.Collections.Generic;
using FlirtCity;
using FlirtCity.Rasters17;
using SimpleJSON;
using UnityEngine;
using winSystem;

public class Office : Singleton<Office>, IDataContainer
{
	public struct job_t
	{
		public int id;

		public string name;

		public int salary;

		/// <summary>
		/// Job length in minutes; StartWork multiplies it by 60.
		/// </summary>
		public int time;

		public int level;

		public bool isEventWork;

		public void Parse(JSONNode a_json)
		{
			id = a_json["id"].AsInt;
			name = a_json["name"];
			salary = a_json["profit"].AsInt;
			time = a_json["length"].AsInt;
			level = a_json["level"].AsInt;
			isEventWork = a_json["isEventWork"].AsInt == 1;
		}
	}

	private float mFinishWorkRealTime;

	private List<job_t> mJobs = new List<job_t>();

	public int activeWorkId { get; private set; }

	/// <summary>
	/// Seconds left, rounded up and never below 0: an end at 100.2 with the clock at 40 gives 61.
	/// </summary>
	public int timeToFinish => Mathf.Max(Mathf.CeilToInt(mFinishWorkRealTime - Time.realtimeSinceStartup), 0);

	public bool hasActiveWork => activeWorkId != -1;

	public bool workIsReady
	{
		get
		{
			if (hasActiveWork)
			{
				return timeToFinish <= 0;
			}
			return false;
		}
	}

	/// <summary>
	/// Must run before use: until then activeWorkId is 0, which hasActiveWork counts as a job.
	/// </summary>
	public void Init()
	{
		activeWorkId = -1;
		WorkNotification.Init(GetTimeForWorkEnd);
	}

	private float GetTimeForWorkEnd()
	{
		return timeToFinish;
	}

	public int GetActiveWorkFinishPrice()
	{
		job_t job = mJobs[GetActiveWorkIndex()];
		float minutesLeft = timeToFinish / 60f;
		float partLeft = minutesLeft / job.time;
		// Share of the job still left times a power of the salary, rounded, at least 1: with 30 of
		// 60 minutes left the share is 0.5, and a salary of 100 raised to this power is about 8.1,
		// giving 4.
		int price = Mathf.RoundToInt(partLeft * Mathf.Pow(job.salary, 0.45454544f));
		if (price < 1)
		{
			price = 1;
		}
		return price;
	}

	public void ParseJobs(JSONArray a_jobJson)
	{
		mJobs.Clear();
		for (int i = 0; i < a_jobJson.Count; i++)
		{
			job_t item = default(job_t);
			item.Parse(a_jobJson[i]);
			mJobs.Add(item);
		}
	}

	public void ParseActiveWork(JSONNode a_json)
	{
		activeWorkId = a_json["id"].AsInt;
		if (JsonUtils.HasKey(a_json, "endIn"))
		{
			// endIn is seconds from now; without it the end is 0, so the job counts as ready at
			// once.
			mFinishWorkRealTime = a_json["endIn"].AsInt + Time.realtimeSinceStartup;
		}
		else
		{
			mFinishWorkRealTime = 0f;
		}
	}

	public void StartWork(job_t a_job)
	{
		activeWorkId = a_job.id;
		mFinishWorkRealTime = a_job.time * 60 + Time.realtimeSinceStartup;
		ResourceSingletonBehaviour<PermanentWindows>.instance.notificationHint.ShowMessage(NotificationMessageComposer(a_job.name));
	}

	public job_t GetActiveWork()
	{
		return mJobs[GetActiveWorkIndex()];
	}

	public void FinishActiveWork()
	{
		ClearActiveWork();
	}

	public void ClearActiveWork()
	{
		activeWorkId = -1;
		mFinishWorkRealTime = 0f;
	}

	public List<job_t> GetJobs()
	{
		return mJobs;
	}

	public int GetActiveWorkIndex()
	{
		for (int i = 0; i < mJobs.Count; i++)
		{
			if (mJobs[i].id == activeWorkId)
			{
				return i;
			}
		}
		return -1;
	}

	public void Reset()
	{
		mJobs.Clear();
		ClearActiveWork();
	}

	private string NotificationMessageComposer(string workName)
	{
		return Singleton<FCLocalization>.instance.GetStr("ET_START_WORK_HINT") + " " + workName;
	}
}
