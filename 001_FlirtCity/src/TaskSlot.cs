using System;
using UnityEngine;
using winSystem;

/// <summary>
/// One task of a quest window: its name, progress out of its goal, a done mark, a button that
/// goes where the task is done, and a button that skips it for gold.
/// </summary>
public class TaskSlot : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel progressLabel;
	public UILabel skipCostLabel;
	public GameObject completeMark;
	public GameObject goButton;
	public GameObject skipButton;

	Quests.TaskT mTask;
	Action<string> mGoByShortcut;

	public void Init()
	{
		gameObject.SetActive(true);
	}

	public void SetData(Quests.TaskT task, Action<string> goByShortcut)
	{
		mTask = task;
		mGoByShortcut = goByShortcut;

		if (nameLabel != null)
		{
			nameLabel.text = task.name;
		}
		if (progressLabel != null)
		{
			progressLabel.text = Mathf.Min(task.progress, task.goal) + "/" + task.goal;
		}
		if (skipCostLabel != null)
		{
			skipCostLabel.text = task.skipCost.ToString();
		}
		SetActive(completeMark, task.complete);
		SetActive(goButton, !task.complete && !string.IsNullOrEmpty(task.shortcut));
		SetActive(skipButton, !task.complete && task.skipCost > 0);
	}

	public void OnGoClick()
	{
		if (mGoByShortcut != null && !mTask.complete)
		{
			mGoByShortcut(mTask.shortcut);
		}
	}

	public void OnSkipClick()
	{
		QuestsWindowController controller = SingleSceneBehaviour<QuestsWindowController>.instance;
		if (controller != null && !mTask.complete)
		{
			controller.SkipTask(mTask);
		}
	}

	static void SetActive(GameObject go, bool value)
	{
		if (go != null)
		{
			go.SetActive(value);
		}
	}
}
