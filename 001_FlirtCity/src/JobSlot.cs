using UnityEngine;

/// <summary>
/// One job in the office scene, with its start button and, while the job runs or is done, the
/// button that takes the pay.
/// </summary>
public class JobSlot : MonoBehaviour
{
	public UIButton startWorkButton;
	public GameObject takeMoneyButton;

	public Office.job_t job { get; private set; }

	public void SetJob(Office.job_t job)
	{
		this.job = job;
		UpdateView();
	}

	public void UpdateView()
	{
		bool active = Singleton<Office>.instance.activeWorkId == job.id;
		if (startWorkButton != null)
		{
			startWorkButton.gameObject.SetActive(!Singleton<Office>.instance.hasActiveWork);
		}
		if (takeMoneyButton != null)
		{
			takeMoneyButton.SetActive(active && Singleton<Office>.instance.workIsReady);
		}
	}

	public void OnStartWorkClick()
	{
		Singleton<Office>.instance.StartWork(job);
	}
}
