using UnityEngine;

/// <summary>
/// One job in the office scene, with its start button (while no job runs and the player's level
/// allows the job) and, once the job is done, the button that takes the pay.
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
			startWorkButton.gameObject.SetActive(CanStart());
		}
		if (takeMoneyButton != null)
		{
			takeMoneyButton.SetActive(active && Singleton<Office>.instance.workIsReady);
		}
	}

	/// <summary>
	/// Starts the job here and on the server; the reply's work data sets the real end time.
	/// </summary>
	public void OnStartWorkClick()
	{
		if (!CanStart())
		{
			return;
		}
		Singleton<Office>.instance.StartWork(job);
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.workStart, null, job.id);
	}

	bool CanStart()
	{
		return !Singleton<Office>.instance.hasActiveWork && job.level <= Singleton<User>.instance.playerData.level;
	}

	/// <summary>
	/// Takes the pay of the finished job; the reply carries the money.
	/// </summary>
	public void OnTakeMoneyClick()
	{
		if (Singleton<Office>.instance.activeWorkId == job.id && Singleton<Office>.instance.workIsReady)
		{
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveWorkBonus, null, job.id);
		}
	}

	/// <summary>
	/// Finishes the running job at once for its gold price.
	/// </summary>
	public void OnSpeedUpClick()
	{
		if (Singleton<Office>.instance.activeWorkId == job.id && !Singleton<Office>.instance.workIsReady)
		{
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.workSpeedUp, null, job.id);
		}
	}
}
