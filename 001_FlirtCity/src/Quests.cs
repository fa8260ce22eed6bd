/*
 * Keeps the active quests from the server keyed by ID, the IDs of every completed quest, and the
 * history of opened quests, and turns server messages into updates of these. ParseActiveQuests
 * rebuilds the list but keeps existing Data objects, ParseExtraData updates task progress in
 * place, and quest events mark quests completed and start a window invoker for them. Listeners
 * hear about changes through OnQuestsUpdate and OnQuestsSlotsUpdate, queued via the
 * EventDispatcher, and about hidden quests through OnQuestInRewardState. The dictionary is shared
 * with QuestsHistory, so it is cleared rather than replaced.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using winSystem;

public class Quests : Singleton<Quests>, IDataContainer
{
	/// <summary>
	/// Структура для хранения части квеста.
	/// </summary>
	public struct TaskT
	{
		/// <summary>
		/// Id составной части квеста
		/// </summary>
		public int id;

		/// <summary>
		/// Ярлык квеста
		/// </summary>
		public string shortcut;

		/// <summary>
		/// Название
		/// </summary>
		public string name;

		/// <summary>
		/// Короткое название
		/// </summary>
		public string shortName;

		/// <summary>
		/// Подсказка
		/// </summary>
		public string hint;

		/// <summary>
		/// Текущие достижения
		/// </summary>
		public int progress;

		/// <summary>
		/// Цель
		/// </summary>
		public int goal;

		/// <summary>
		/// Выполнен ли квест
		/// </summary>
		public bool complete;

		public string icon;

		public int skipCost;
	}

	/// <summary>
	/// Структура для хранения квеста.
	/// </summary>
	public class Data
	{
        /// <summary>
        /// Quest 155 can have an end time but is never treated as an auto quest.
        /// </summary>
        private const int ADS_QUEST_ID = 155;
        private const int BIG_VALUE = 1000000;
		/// <summary>
		/// Id квеста.
		/// </summary>
		public int id;

		/// <summary>
		/// Название квеста.
		/// </summary>
		public string name;

		/// <summary>
		/// Описание квеста.
		/// </summary>
		public string description;

        public QuestDialogData preDialog;

		public string preDialogIcon;

        public QuestDialogData postDialog;

		public string postDialogIcon;

		public string inWindowChar;

		/// <summary>
		/// Иконка квеста.
		/// </summary>
		public string icon;

		public string rewardExp;

		public string rewardGold;

		public string rewardSilver;

		public string rewardTickets;

		public string rewardItem;

		public float endIn;

		/// <summary>
		/// Части квеста.
		/// </summary>
		public TaskT[] tasks;

		public bool newQuest;
		
		/// <summary>
		/// Auto quests are saved under their first task's name, so they need at least one task;
		/// every other quest uses its numeric ID.
		/// </summary>
		public string savingID
		{
			get
			{
				if(isAutoQuest)
				{
					return tasks[0].name;
				}
				return id.ToString();
			}
		}
		
		public bool hasTime
		{
			get
			{
				return endIn > 0;
			}
		}

		public bool isAutoQuest
		{
			get
			{
                return endIn > 0.0f && id != ADS_QUEST_ID;
			}
		}

		/// <summary>
		/// Remaining time is endIn minus what TimeUtils.GetTimeDifference reports since
		/// mInitTimestamp, truncated to int; e.g. endIn 3600 and a difference of 600 give 3000, and
		/// the value goes negative once time runs out.
		/// </summary>
		public int currentEndTime
		{
			get
			{
				return (int)(Convert.ToDouble(endIn) - TimeUtils.GetTimeDifference(mInitTimestamp));
			}
		}

		/// <summary>
		/// Задавать только если время > 0.
		/// </summary>
		public DateTime initTime
		{
			set
			{
				mInitTimestamp = value;
			}
		}
		
		/// <summary>
		/// Приоритет квеста
		/// </summary>
		public int priority
		{
			// Timed quests get 1,000,000 added to their ID, e.g. timed quest 42 gives 1000042
			// while untimed quest 900 stays 900, so timed quests outrank untimed ones whose IDs
			// are below the offset.
			get
			{
				int result = id;
				if(hasTime)
				{
					result += BIG_VALUE;
				}
				return result;
			}
		}

        // прогресс квеста, необходимо отобразить всплывашку
        public bool progress;
		// квест переведен в состояние выполнен и должен быть спрятан
		public bool completed;
		
        private DateTime mInitTimestamp;

		/// <summary>
		/// Обновление данных об этом квесте, вызывается, когда с сервера пришли оновлённые данные.
		/// Все поля, которые устанавливаются в Quests.ParseQuestData должны быть установлены здесь.
		/// Если что-то было добавлено в Quests.ParseQuestData, то нужно это добавить и сюда.
		/// </summary>
		public void UpdateData(Data newData)
		{
			id = newData.id;
			name = newData.name;
			description = newData.description;
			preDialog = newData.preDialog;
			preDialogIcon = newData.preDialogIcon;
			postDialog = newData.postDialog;
			postDialogIcon = newData.postDialogIcon;
			inWindowChar = newData.inWindowChar;
			icon = newData.icon;
			rewardExp = newData.rewardExp;
			rewardGold = newData.rewardGold;
			rewardSilver = newData.rewardSilver;
			rewardTickets = newData.rewardTickets;
			rewardItem = newData.rewardItem;
			endIn = newData.endIn;
			tasks = newData.tasks;
			newQuest = newData.newQuest;
			// ParseQuestData never sets progress, so a list refresh clears the popup flag.
			progress = newData.progress;
			completed = newData.completed;
			// The countdown restarts from the newly received endIn.
			initTime = DateTime.UtcNow;
		}
	}

    private Dictionary<int, Data> mQuests;     // список квестов
	private HashSet<int> mCompletedQuests; // весь список выполненных квестов
	private QuestsHistory mHistory;

	// обновление списка квестов
	public event Action OnQuestsUpdate;
	public event Action OnQuestsSlotsUpdate;

	/// <summary>
	/// Lazily yields the quests; changing mQuests while a caller is still iterating throws.
	/// </summary>
	public IEnumerable<Data> AllQuests()
	{
		foreach (KeyValuePair<int, Data> pair in mQuests)
		{
			yield return pair.Value;
		}
	}
	
	public void ParseExtraData(JSONNode a_data)
	{
		// Only progress, goal and completion are taken from this message; each entry goes to
		// SetTask, and the update event is queued once after all entries.
		if (JsonUtils.HasKey(a_data, "tasks"))
		{
			for (int i = 0; i < a_data["tasks"].Count; ++i)
			{
				int id = a_data["tasks"][i]["id"].AsInt;
				TaskT newtask = new TaskT();
				newtask.id = id;
				newtask.progress = a_data["tasks"][i]["progress"].AsInt;
				newtask.goal = a_data["tasks"][i]["turns"].AsInt;
				newtask.complete = a_data["tasks"][i]["complete"].Value == "1";
				SetTask(newtask);
			}
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(OnQuestsUpdateCall, true);
		}
	}

	public void QuestOpened(Data a_quest)
	{
		mHistory.OnQuestOpened(a_quest);
		// The history is told before newQuest is cleared, and only the slots event is queued, not
		// the full update.
		a_quest.newQuest = false;
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(OnQuestsSlotsUpdate, true);
	}

	public void ParseActiveQuests(JSONNode a_questsJson)
	{
		// Must run before the list is cleared, because it compares the incoming IDs with the
		// current ones.
		CheckForNewQuest(a_questsJson);
		// Existing Data objects are kept and updated in place so references held elsewhere stay
		// current; quests missing from the new JSON are dropped.
		Dictionary<int, Data> oldQuests = new Dictionary<int, Data>(mQuests);
		mQuests.Clear();
		for(int i = 0; i < a_questsJson.Count; ++i)
		{
			Data updated = ParseQuestData(a_questsJson[i]);
			Data old;
			if (oldQuests.TryGetValue(updated.id, out old))
			{
				mQuests[updated.id] = old;
				old.UpdateData(updated);
			}
			else
			{
				mQuests[updated.id] = updated;
			}
		}
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(OnQuestsUpdateCall, true);
	}

	private void CheckForNewQuest(JSONNode a_questsJson)
	{
		// No sound on the first load, while the list is still empty; otherwise it is scheduled
		// once, for the first incoming quest the history calls new that is not already listed.
		if (mQuests.Count > 0)
		{
			for (int i = 0; i < a_questsJson.Count; ++i)
			{
				int id = a_questsJson[i]["id"].AsInt;
				if (mHistory.IsQuestNew(id))
				{
					bool isNew = true;
					foreach (var oldquest in mQuests)
					{
						if (oldquest.Value.id == id)
						{
							isNew = false;
						}
					}
					if (isNew)
					{
						SoundsSystem.SoundHelper.ScheduleSound(SoundsSystem.E_InteractEvents.quest_new);
						break;
					}
				}
			}
		}
	}

	public void ParseQuestEvent(JSONNode a_json)
	{
		QuestCompleted(a_json["quest_id"].AsInt);
	}

	public void HideQuest(int id)
	{
		SaveCalls.Call(OnQuestInRewardState, id);
	}

	/// <summary>
	/// Takes a completed quest's reward: the server pays it and the quest leaves the list.
	/// </summary>
	public bool ReceiveReward(Data quest)
	{
		// Returns false without sending anything for a null quest, one not yet completed, or one
		// no longer in the list, so a second call for the same quest does nothing.
		if (quest == null || !quest.completed || !mQuests.ContainsKey(quest.id))
		{
			return false;
		}
		// The request is sent first, then the quest leaves the local list, then listeners get
		// OnQuestInRewardState.
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveQuestBonus, null, quest.id);
		mQuests.Remove(quest.id);
		HideQuest(quest.id);
		return true;
	}
	
	public Data GetQuest(int id)
	{
		return mQuests.ContainsKey(id)? mQuests[id] : null;
	}

	//конечно подошло бы больше структуре задач, но так проще :)
	//особенно доработки более высоких уровней
	public bool CheckForShareTasks()
	{
		// Completed quests are skipped; the shortcut is matched as a substring, so a value such as
		// "wall_post_photo" also counts.
		foreach (KeyValuePair<int, Data> quest in mQuests)
		{
			if (quest.Value.completed)
			{
				continue;
			}
			foreach (TaskT task in quest.Value.tasks)
			{
				if (task.shortcut.Contains(SHARE_SHORTCUT))
				{
					return true;
				}
			}
		}
		return false;
	}

	public Data ParseQuestData(JSONNode a_quest)
	{
		Data data = new Data();
		data.id = a_quest["id"].AsInt;
		data.name = a_quest["name"];
		data.description = a_quest["description"];
        data.preDialog = new QuestDialogData(a_quest["pre_dialog"]);
		data.preDialogIcon = a_quest["pre_dialog_icon"];
        data.postDialog = new QuestDialogData(a_quest["post_dialog"]);
		data.postDialogIcon = a_quest["post_dialog_icon"];
		data.inWindowChar = a_quest["in_dialog_icon"];
		data.icon = a_quest["icon"];
		data.rewardExp = a_quest["bonus_exp"];
		data.rewardGold = a_quest["bonus_gold"];
		data.rewardSilver = a_quest["bonus_silver"];
		data.rewardTickets = a_quest["bonus_tickets"];
		data.rewardItem = a_quest["bonus_item"];
		// Without an endIn key the quest is untimed; initTime is set only for timed quests, as
		// Data.initTime requires.
		if (JsonUtils.HasKey(a_quest, "endIn"))
		{
			data.endIn = a_quest["endIn"].AsFloat;
			data.initTime = DateTime.UtcNow;
		}
		else
		{
			data.endIn = 0.0f;
		}

		// The "turns" field becomes the goal, and a task is complete only when its "complete"
		// value is the string "1".
		data.tasks = new TaskT[a_quest["tasks"].Count];
		for (int i = 0; i < a_quest["tasks"].Count; ++i)
		{
			JSONNode task = a_quest["tasks"][i];
			TaskT newtask = new TaskT();
			newtask.id = task["id"].AsInt;
			newtask.shortcut = task["shortcut"];
			newtask.name = task["name"];
			newtask.shortName = task["name_short"];
			newtask.hint = task["hint"];
			newtask.progress = task["progress"].AsInt;
			newtask.goal = task["turns"].AsInt;
			newtask.complete = task["complete"].Value == "1";
			newtask.icon = task["icon"];
			newtask.skipCost = task["skip_cost"].AsInt;
			data.tasks[i] = newtask;
		}
		// Completion comes from the completed-ID set, so a quest whose completion event came
		// earlier arrives already completed.
		data.completed = mCompletedQuests.Contains(data.id);
		// During ParseActiveQuests the quest being parsed is not in mQuests yet, so for a plain
		// quest the history answers from its opened list.
		data.newQuest = mHistory.IsQuestNew(data.isAutoQuest ? data.savingID : data.id.ToString());
		return data;
	}

	private void QuestCompleted(int a_id)
	{
		// HashSet.Add returns false for an ID already recorded, so repeated completion events are
		// ignored.
		bool result = mCompletedQuests.Add(a_id);
		if (!result)
		{
			return;
		}

		Data completedQuest;
		// A completed quest not in the active list is still recorded, and ParseQuestData marks it
		// completed once it arrives.
		if (mQuests.TryGetValue(a_id, out completedQuest))
		{
			completedQuest.completed = true;
			AddQuestInvoker(completedQuest);
		}
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(OnQuestsUpdateCall, true);
	}

	private void SetTask(TaskT a_newtask)
	{
		foreach(KeyValuePair<int, Data> kvp in mQuests)
		{
			Data quest = kvp.Value;
			for (int i = 0; i < quest.tasks.Length; ++i)
			{
				if (quest.tasks[i].id == a_newtask.id)
				{
					// The popup flag is raised when completion changes or progress grows; this
					// class resets it only through a list refresh, so later updates to that quest
					// also reach the popup.
					if(quest.tasks[i].complete != a_newtask.complete ||
					   a_newtask.progress > quest.tasks[i].progress)
					{
						quest.progress = true;
					}
					quest.tasks[i].complete = a_newtask.complete;
					quest.tasks[i].goal = a_newtask.goal;
					quest.tasks[i].progress = a_newtask.progress;
					if(quest.progress)
					{
						ResourceSingletonBehaviour<PermanentWindows>.instance.questPopup.AddQuest(quest, i);	//и затем появится всплывашка
					}
					// Only the first quest task with that ID is updated.
					return;
				}
			}
		}
	}

	private void AddQuestInvoker(Data quest)
	{
		// At most one invoker per quest ID is kept; a finished invoker removes itself in
		// OnWindowInvokerFinish, after which the quest can get a new one.
		for (int i = 0; i < mQuestWindowInvokers.Count; ++i)
		{
			if (mQuestWindowInvokers[i].GetQuest().id == quest.id)
			{
				return;
			}
		}
		var invoker = new QuestsWindowControllerInvoker(quest);
		invoker.OnFinish += OnWindowInvokerFinish;
		mQuestWindowInvokers.Add(invoker);
		invoker.Run();
	}

	private void OnWindowInvokerFinish(QuestsWindowControllerInvoker invoker)
	{
		invoker.OnFinish -= OnWindowInvokerFinish;
		mQuestWindowInvokers.Remove(invoker);
	}

	public void Reset()
	{
		// Event subscribers are dropped as well, so listeners must subscribe again after a reset;
		// the dictionary is cleared, not replaced, since the history holds the same instance.
		OnQuestsUpdate = null;
		OnQuestsSlotsUpdate = null;
		mHistory.Reset();
		mQuests.Clear();
		mCompletedQuests.Clear();
		mQuestWindowInvokers.Clear();
	}

	public event Action<int> OnQuestInRewardState;

	private void OnQuestsUpdateCall()
	{
        SaveCalls.Call(OnQuestsUpdate);
	}

	const string SHARE_SHORTCUT = "wall_post";
	
	List<QuestsWindowControllerInvoker> mQuestWindowInvokers = new List<QuestsWindowControllerInvoker>();
	public Quests()
	{
		mQuests = new Dictionary<int, Data>();
		mCompletedQuests = new HashSet<int>();
		// The history gets the same dictionary instance, so it sees the current quest list.
		mHistory = new QuestsHistory(mQuests);
	}
}
