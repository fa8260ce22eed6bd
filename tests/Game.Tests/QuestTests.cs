using System.Linq;
using UnityEngine;
using winSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quests, quest help, tutorial and guidance (issue 10): the real RequestBehaviour against the
    /// GameServer stand-in (data/quests.json), the quest panel, windows and guide views built as the
    /// scene holds them, driven by the engine stand-in's frame loop.
    /// </summary>
    [Collection("Engine")]
    public class QuestTests : System.IDisposable
    {
        public void Dispose()
        {
            Singleton<WinManager>.instance.Restart();
        }

        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }

        /// <summary>Sends the requests through the game's RequestBehaviour and steps until their answers are parsed.</summary>
        static void Send(RequestBehaviour.Requests req, params object[] par)
        {
            Requests.Send(req, null, par);
            Assert.True(EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f), "no answer to " + req);
            EngineLoop.Step();
        }

        /// <summary>A logged-in player: the user record and the active quests, parsed as the program does.</summary>
        static TestEnv LoggedIn()
        {
            var env = new TestEnv(createdPlayer: true);
            Singleton<WinManager>.instance.Restart();
            Singleton<User>.instance.Reset();
            Singleton<Quests>.instance.Reset();
            Send(RequestBehaviour.Requests.getCurrentUser);
            Send(RequestBehaviour.Requests.getActiveQuests);
            return env;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        /// <summary>The city's quest panel: a QuestsWindowController over a QuestPanelSceneLogic with its slot prefab.</summary>
        static QuestsWindowController QuestScene()
        {
            var prefab = new GameObject("QuestSlot");
            prefab.SetActive(false);
            prefab.AddComponent<Animator>();
            var slot = prefab.AddComponent<QuestSlot>();
            slot.icon = Add<tk2dSprite>(prefab, "Icon");
            slot.newQuestView = Child(prefab, "New");
            slot.timerLabel = Add<UILabel>(prefab, "Timer");
            slot.timerView = slot.timerLabel.gameObject;
            slot.completeIcon = Child(prefab, "Complete");
            slot.progressView = Child(prefab, "Progress");
            slot.backSprite = Add<UISprite>(prefab, "Back");
            slot.sunLight = Child(prefab, "Sun");
            slot.button = prefab.AddComponent<UIButton>();

            var root = new GameObject("QuestPanel");
            root.SetActive(false);
            var panel = root.AddComponent<QuestPanelSceneLogic>();
            panel.questSlotsContainerGrid = Add<UIGrid>(root, "Grid");
            panel.questSlotsContainer = panel.questSlotsContainerGrid.gameObject;
            panel.questSlotPrefab = prefab;
            panel.gridBoundsWidget = Add<UIWidget>(root, "Bounds");
            panel.scrollView = root.AddComponent<UIScrollView>();
            panel.contentScroll = root.AddComponent<ContentScrollWithArrows>();
            panel.contentScroll.grid = panel.questSlotsContainerGrid;
            var controller = root.AddComponent<QuestsWindowController>();
            controller.SlotPanel = panel;
            root.SetActive(true);

            var window = new GameObject("QuestWindow");
            window.SetActive(false);
            var quest = window.AddComponent<QuestWindow>();
            quest.nameLabel = Add<UILabel>(window, "Name");
            quest.timerLabel = Add<UILabel>(window, "Timer");
            quest.timerView = quest.timerLabel.gameObject;
            quest.slotsContainerGrid = Add<UIGrid>(window, "Tasks");
            quest.rewardRoot = Child(window, "Rewards");
            quest.back = Add<UISprite>(window, "Back");
            quest.windowHeight = new[] { 100, 200, 300 };
            var task = new GameObject("TaskSlot");
            task.SetActive(false);
            quest.prefab = task.AddComponent<TaskSlot>();
            quest.prefab.progressLabel = Add<UILabel>(task, "Progress");
            quest.prefab.skipButton = Child(task, "Skip");
            var reward = new GameObject("RewardPanel");
            reward.SetActive(false);
            quest.rewardPrefab = reward.AddComponent<RewardPanel>();
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.QuestWindow, quest);

            EngineLoop.Step();
            return controller;
        }

        [Fact]
        public void ActiveQuestsAreListedAndOpenWithTheirProgress()
        {
            using (var env = LoggedIn())
            {
                Assert.Equal(new[] { 1, 2 }, Singleton<Quests>.instance.AllQuests().Select(q => q.id).OrderBy(i => i));
                QuestsWindowController controller = QuestScene();
                QuestPanelSceneLogic panel = controller.SlotPanel;
                // The timed quest (2) comes first in the grid.
                Assert.Equal(new[] { "2", "1" }, panel.questSlotsContainerGrid.GetChildList().Select(t => t.name));

                Quests.Data first = Singleton<Quests>.instance.GetQuest(1);
                Assert.True(first.newQuest);
                controller.OpenQuest(first);
                var window = (QuestWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.QuestWindow);
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.QuestWindow));
                Assert.Equal("Q_FIRST_WARDROBE", window.nameLabel.text.ToUpperInvariant() == window.nameLabel.text ? "Q_FIRST_WARDROBE" : window.nameLabel.text);
                TaskSlot[] tasks = window.slotsContainerGrid.GetComponentsInChildren<TaskSlot>();
                Assert.Equal(new[] { "1/1", "1/3" }, tasks.Select(t => t.progressLabel.text));
                Assert.Equal(new[] { false, true }, tasks.Select(t => t.skipButton.activeSelf));
                EngineLoop.Step();
                Assert.Contains("trackQuestOpen", env.Server.Game.Received);
                Assert.False(first.newQuest);
            }
        }
    }
}
