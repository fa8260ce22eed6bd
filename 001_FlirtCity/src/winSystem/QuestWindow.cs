/*
 * Shows one quest: its name, a slot per task, a reward panel and, for timed quests, a countdown.
 * onShow takes the quest from the QuestInfo and subscribes UpdateWindow to quest updates, so each
 * update rebuilds the whole view. onClearState removes that subscription and the tick timer. Task
 * shortcuts close the window and run through the quest-help manager. QuestWindowHD also positions
 * the background and shows the quest character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace winSystem
{
	public class QuestWindow : BaseWindow
	{
		public UILabel nameLabel;
		public UILabel timerLabel;
		public GameObject timerView;
		public TaskSlot prefab;
		public UIGrid slotsContainerGrid;
		public GameObject rewardRoot;
		public RewardPanel rewardPrefab;
		public GameObject iconPrefab;
		public UISprite back;
		public int[] windowHeight;
		public UIViewport ContentCameraViewport;

		protected Quests.Data _quest;
		private RewardPanel mRewardPanel;

		public override EType windowType
		{
			get
			{
				return EType.QuestWindow;
			}
		}

		public Quests.Data quest
		{
			get
			{
				return _quest;
			}
		}

		protected override void onShow(BaseWindowInfo info)
		{
			// Expects a QuestInfo; any other info type makes the cast null and the quest access
			// throws.
			_quest = (info as QuestInfo).quest;
			UpdateWindow();
			Singleton<Quests>.instance.OnQuestsUpdate += UpdateWindow;
		}

		protected override void onClearState()
		{
			Singleton<Timer>.instance.Remove(UpdateTime);
			Singleton<Quests>.instance.OnQuestsUpdate -= UpdateWindow;
		}

		public override void UpdateWindow()
		{
			if (nameLabel != null)
			{
				nameLabel.text = _quest.name.ToUpper();
			}

			// Slots are rebuilt on every call after the container's children are cleared, then the
			// grid is repositioned once at the end.
			GameObjectUtils.ClearChildren(slotsContainerGrid.gameObject);
			Quests.TaskT[] tasks = _quest.tasks;
			rescaleWindowBack(tasks.Length);
			foreach (Quests.TaskT task in tasks)
			{
				TaskSlot slot = GameObjectUtils.AddChild<TaskSlot>(slotsContainerGrid.gameObject, prefab, false, true);
				// Each slot's GameObject is named after its task id.
				slot.gameObject.name = "" + task.id;
				slot.Init();
				slot.SetData(task, goByShortcut);
			}
			slotsContainerGrid.Reposition();

			List<UserResource> rewards = new List<UserResource>();
			// Reward amounts are strings, and "0" means none; the item reward is also skipped when
			// empty. Rewards are listed in the order exp, silver, gold, item, tickets.
			if (_quest.rewardExp != "0")
			{
				rewards.Add(new UserResource(UserResource.EType.Exp, _quest.rewardExp));
			}
			if (_quest.rewardSilver != "0")
			{
				rewards.Add(new UserResource(UserResource.EType.Silver, _quest.rewardSilver));
			}
			if (_quest.rewardGold != "0")
			{
				rewards.Add(new UserResource(UserResource.EType.Gold, _quest.rewardGold));
			}
			if (_quest.rewardItem != "" && _quest.rewardItem != "0")
			{
				rewards.Add(new UserResource(UserResource.EType.Item, _quest.rewardItem));
			}
			if (_quest.rewardTickets != "0")
			{
				rewards.Add(new UserResource(UserResource.EType.Tickets, _quest.rewardTickets));
			}

			// The reward panel is created on the first update and reused by later ones.
			if (mRewardPanel == null)
			{
				mRewardPanel = GameObjectUtils.AddChild<RewardPanel>(rewardRoot, rewardPrefab, true, true);
			}
			mRewardPanel.ShowData(rewards);

			// The countdown text is filled at once, but the timer view is shown and its tick timer
			// started only in a deferred single call.
			if (_quest.hasTime)
			{
				UpdateTime();
				SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(ActivateTimerView, false);
			}
			else
			{
				timerView.SetActive(false);
			}
		}

		/// <summary>
		/// Disables the component on its first frame, so Update runs only once.
		/// </summary>
		private void Update()
		{
			enabled = false;
		}

		protected void goByShortcut(string shortcut)
		{
			Close();
			ResourceSingletonBehaviour<QuestHelp.QHManager>.instance.RunShortcut(_quest.id, shortcut);
		}

		/// <summary>
		/// Picks the background height by task count, e.g. 3 tasks use windowHeight[2]; zero or
		/// negative counts leave it unchanged.
		/// </summary>
		protected virtual void rescaleWindowBack(int taskCount)
		{
			if (taskCount <= 0)
			{
				return;
			}
			back.height = windowHeight[taskCount - 1];
		}

		public void SetContentCameraViewportRefCam(Camera cam)
		{
			ContentCameraViewport.sourceCamera = cam;
		}

		private void ActivateTimerView()
		{
			timerView.SetActive(true);
			// Removing before adding keeps UpdateTime from being registered twice when
			// UpdateWindow runs again on a quest update.
			Singleton<Timer>.instance.Remove(UpdateTime);
			Singleton<Timer>.instance.AddTickTimer(UpdateTime, 1f);
		}

		private void UpdateTime()
		{
			try
			{
				timerLabel.text = Singleton<FCLocalization>.instance.LocalizeTime(_quest.currentEndTime, true);
			}
			catch (StringUtils.NegativeTimeException e)
			{
				Debug.Log(e.Message);
				Close();
			}
		}
	}

	public class QuestWindowHD : QuestWindow
	{
		public float[] positions;
		public GameObject characterDrawerContainer;
		public CharacterDrawer characterDrawerPrefab;
		private CharacterDrawer characterDrawer;
		public UILabel quesrIdLabel;

		protected override void init()
		{
			// The character drawer is instantiated once at init and only toggled on each show.
			characterDrawer = GameObjectUtils.AddChild<CharacterDrawer>(characterDrawerContainer, characterDrawerPrefab, true, true);
		}

		protected override void onShow(BaseWindowInfo info)
		{
			base.onShow(info);
			quesrIdLabel.gameObject.SetActive(false);
			// An empty inWindowChar hides the drawer; otherwise the named character is drawn.
			if (_quest.inWindowChar != "")
			{
				characterDrawer.gameObject.SetActive(true);
				characterDrawer.ShowCharacter(_quest.inWindowChar, "", "");
			}
			else
			{
				characterDrawer.gameObject.SetActive(false);
			}
		}

		protected override void rescaleWindowBack(int taskCount)
		{
			if (taskCount == 0)
			{
				return;
			}
			// One task uses index 0, two use index 1 and any larger count uses index 2; the index
			// selects both the background's Y position and its height.
			int index = 2;
			if (taskCount == 1)
			{
				index = 0;
			}
			else if (taskCount == 2)
			{
				index = 1;
			}
			TransformUtils.SetPosY(back.transform, positions[index]);
			back.height = windowHeight[index];
		}
	}
}
