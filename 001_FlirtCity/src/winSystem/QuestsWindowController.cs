/*
 * Opens quest windows and keeps them in step with quest data. QuestsWindowControllerInvoker opens
 * a quest at once if the scene controller exists; otherwise it waits for scene loads until the
 * controller appears, then opens the quest and raises OnFinish. QuestsWindowController picks the
 * dialog, completion or quest window and reports newly opened quests. It also pays for task skips
 * and refreshes the quest panel and any open quest window on each quest update.
 */
using winSystem;

public class QuestsWindowControllerInvoker
{
	Quests.Data mQuest;

	public QuestsWindowControllerInvoker(Quests.Data quest)
	{
		this.mQuest = quest;
	}

	public void Run()
	{
		if (SingleSceneBehaviour<QuestsWindowController>.instance != null)
		{
			SingleSceneBehaviour<QuestsWindowController>.instance.OpenQuest(mQuest);
		}
		else
		{
			// With no controller in this scene, the invoker stays subscribed and retries on every
			// scene load; OnFinish is raised only on this deferred path.
			Singleton<SceneTeleporter>.instance.OnSceneLoaded += this.TryOpenQuestWindow;
			return;
		}
	}

	public Quests.Data GetQuest()
	{
		return mQuest;
	}

	private void TryOpenQuestWindow()
	{
		if (SingleSceneBehaviour<QuestsWindowController>.instance != null)
		{
			// Unsubscribes before opening, so later scene loads don't open the quest again.
			Singleton<SceneTeleporter>.instance.OnSceneLoaded -= this.TryOpenQuestWindow;
			SingleSceneBehaviour<QuestsWindowController>.instance.OpenQuest(mQuest);
			SaveCalls.Call<QuestsWindowControllerInvoker>(this.OnFinish, this);
		}
	}

	public event System.Action<QuestsWindowControllerInvoker> OnFinish;
}

namespace winSystem
{
	using UnityEngine;

	public class QuestsWindowController : SingleSceneBehaviour<QuestsWindowController>
	{
		public QuestPanelSceneLogic SlotPanel;	

		protected override void clear()
		{
			Singleton<Quests>.instance.OnQuestsUpdate -= OnQuestsUpdated;
			Singleton<Quests>.instance.OnQuestsSlotsUpdate -= OnQuestsSlotsUpdated;
		}

		private void Start()
		{
			// These subscriptions are removed in clear; the direct call fills the slot panel
			// without waiting for an update.
			Singleton<Quests>.instance.OnQuestsUpdate += OnQuestsUpdated;
			Singleton<Quests>.instance.OnQuestsSlotsUpdate += OnQuestsSlotsUpdated;

			OnQuestsUpdated();
		}

		public void OpenQuest(Quests.Data a_quest)
		{
			// A new quest with pre-dialog messages shows the dialog first; otherwise a completed
			// quest gets the completion window and any other quest the regular quest window.
			if (a_quest.preDialog.messagesCount > 0 && a_quest.newQuest)
			{
				QuestDialog.Info questInfo = new QuestDialog.Info(a_quest, true);

				Singleton<WinManager>.instance.ShowWindow(questInfo);
			}
			else if (a_quest.completed)
			{
				QuestInfo questInfo = new QuestInfo(BaseWindow.EType.QuestComplete, a_quest);
				Singleton<WinManager>.instance.ShowWindow(questInfo);
			}
			else
			{
				QuestInfo questInfo = new QuestInfo(BaseWindow.EType.QuestWindow, a_quest);
				Singleton<WinManager>.instance.ShowWindow(questInfo);
			}

			if (a_quest.newQuest)
			{
				// Open tracking is sent only below level 4, e.g. at level 3 but not at level 4;
				// QuestOpened runs for every new quest.
				if (Singleton<User>.instance.playerData.level < 4)
					SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.trackQuestOpen, null, a_quest.id);
				Singleton<Quests>.instance.QuestOpened(a_quest);
			}
		}

		public bool SkipTask(Quests.TaskT a_task)
		{
			RequestFormat requestFormat = new RequestFormat(RequestBehaviour.Requests.skipTask, new object[] { a_task.id }, false);
			// The skip request is sent only if CheckMoney passes for skipCost; the return value
			// tells the caller whether it was sent.
			if (Singleton<User>.instance.CheckMoney(a_task.skipCost, 0, requestFormat, false))
			{
				SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.skipTask, null, a_task.id);
				return true;
			}
			return false;
		}

		private void OnQuestsUpdated()
		{
			SlotPanel.UpdateQuestSlots(Singleton<Quests>.instance.AllQuests());

			if (Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.QuestWindow))
			{
				BaseWindow window = Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.QuestWindow);

				QuestWindow questWindow = window as QuestWindow;
				Quests.Data quest = questWindow.quest;

				// A quest that completes while its window is open has that window swapped for the
				// completion window via OpenQuest; otherwise the open window is just redrawn.
				if (quest.completed)
				{
					// Закрыть окошко квеста
					questWindow.Close();

					// Открыть окошко "Квест выполнен!"
					OpenQuest(quest);
				}
				else
					Singleton<WinManager>.instance.UpdateWindow(BaseWindow.EType.QuestWindow);
			}
		}

		private void OnQuestsSlotsUpdated()
		{
			SlotPanel.UpdateQuestSlotsData();
		}
	}
}
