/*
 * Queues progress texts and shows them one at a time. mTimeLeft serves as both the countdown and
 * the showing flag, and Update moves to the next message when it reaches zero, hiding the popup
 * once the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// Pops up the progress of quest tasks one after another: "task progress/goal", each for
	/// showTime seconds.
	/// </summary>
	public class QuestPopup : MonoBehaviour
	{
		public UILabel label;
		public GameObject popup;
		public float showTime = 3f;

		private readonly Queue<string> mMessages = new Queue<string>();
		private float mTimeLeft;

		public bool isShowing { get { return mTimeLeft > 0f; } }

		public string currentMessage { get; private set; }

		public void AddQuest(Quests.Data quest, int taskIndex)
		{
			Quests.TaskT task = quest.tasks[taskIndex];
			string name = string.IsNullOrEmpty(task.name) ? quest.name : task.name;
			// A task without a name uses the quest's name. For example, a quest named "Date" whose
			// task has progress 2 and goal 5 gives "Date 2/5".
			mMessages.Enqueue(name + " " + task.progress + "/" + task.goal);
			if (!isShowing) ShowNext();
		}

		private void ShowNext()
		{
			if (mMessages.Count == 0)
			{
				currentMessage = null;
				mTimeLeft = 0f;
				if (popup != null) popup.SetActive(false);
				return;
			}
			currentMessage = mMessages.Dequeue();
			// Each new message restarts the countdown at the full showTime.
			mTimeLeft = showTime;
			if (label != null) label.text = currentMessage;
			if (popup != null) popup.SetActive(true);
		}

		void Update()
		{
			if (mTimeLeft <= 0f) return;
			mTimeLeft -= Time.deltaTime;
			if (mTimeLeft <= 0f) ShowNext();
		}
	}
}
