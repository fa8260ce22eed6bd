using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The office scene: one job slot per job the office offers, in the office's order.
/// </summary>
public class OfficeSceneLogic : MonoBehaviour
{
	public JobSlot[] slots;

	void Start()
	{
		List<Office.job_t> jobs = Singleton<Office>.instance.GetJobs();
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].gameObject.SetActive(i < jobs.Count);
			if (i < jobs.Count)
			{
				slots[i].SetJob(jobs[i]);
			}
		}
	}

	void Update()
	{
		foreach (JobSlot slot in slots)
		{
			if (slot.gameObject.activeSelf)
			{
				slot.UpdateView();
			}
		}
	}

	/// <summary>
	/// The first ordinary (not event) job, or null.
	/// </summary>
	public JobSlot GetFirstWork()
	{
		return Find(s => !s.job.isEventWork);
	}

	public JobSlot GetEventWork()
	{
		return Find(s => s.job.isEventWork);
	}

	/// <summary>
	/// The slot of the job that runs now, or null when none runs.
	/// </summary>
	public JobSlot GetActiveWorkSlot()
	{
		int activeId = Singleton<Office>.instance.activeWorkId;
		return Find(s => Singleton<Office>.instance.hasActiveWork && s.job.id == activeId);
	}

	JobSlot Find(System.Predicate<JobSlot> match)
	{
		foreach (JobSlot slot in slots)
		{
			if (slot.gameObject.activeSelf && match(slot))
			{
				return slot;
			}
		}
		return null;
	}
}
