using System.Linq;
using UnityEngine;
using winSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quests, quest help and guidance (the tutorial's start is in StartTests): the real RequestBehaviour against the
    /// GameServer stand-in (data/quests.json), the quest panel, windows and guide views built as the
    /// scene holds them, driven by the engine stand-in's frame loop.
    /// </summary>
    [Collection("Engine")]
    public class QuestTests : System.IDisposable
    {
        public void Dispose()
        {
            // The handler is static and is added again by every test that goes to the office; if
            // it stayed, each later OfficeScene load would build one more Office per leftover
            // subscription.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OfficeContent;
            Singleton<WinManager>.instance.Restart();
            Singleton<SceneTeleporter>.instance.Clear();
        }

        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }

        /// <summary>Sends the requests through the game's RequestBehaviour and steps until their answers are parsed.</summary>
        static void Send(RequestBehaviour.Requests req, params object[] par)
        {
            Requests.Send(req, null, par);
            Assert.True(EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f), "no answer to " + req);
            // One more frame after the loader is idle, so the caller reads the parsed data rather
            // than the data of the frame the answer arrived in.
            EngineLoop.Step();
        }

        /// <summary>A logged-in player: the user record and the active quests, parsed as the program does.</summary>
        static TestEnv LoggedIn()
        {
            return LoggedIn(new TestEnv(createdPlayer: true));
        }

        static TestEnv LoggedIn(TestEnv env)
        {
            // Singletons outlive a test in this collection, and LoggedIn runs a second time to
            // simulate the next login, so the state is emptied before the server's answers refill
            // it.
            Singleton<WinManager>.instance.Restart();
            Singleton<User>.instance.Reset();
            Singleton<Quests>.instance.Reset();
            Send(RequestBehaviour.Requests.getCurrentUser);
            Send(RequestBehaviour.Requests.getActiveQuests);
            // The sprite collections' index, as the data loading reads it (quest slots draw their icons).
            bool icons = false;
            // Completion is reported through the callback; the test steps frames until it fires.
            CollectionManager.Init(() => icons = true);
            Assert.True(EngineLoop.RunUntil(() => icons, 10f));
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

        static void Wait(float seconds)
        {
            // The condition is never met, so this simply runs frames for the given time; the
            // timeout result is ignored.
            EngineLoop.RunUntil(() => false, seconds);
        }

        /// <summary>A finger pressed and lifted on the widget, as the UI camera reports it.</summary>
        static void Tap(string widget)
        {
            GameObject go = GameObject.Find(widget);
            // Press and release on the same widget, as a tap the UI camera passes to it.
            UICamera.Notify(go, "OnPress", true);
            UICamera.Notify(go, "OnPress", false);
        }

        /// <summary>The office scene's content, made when the engine loads it: its logic (the scene's controller) with a
        /// job slot per job, whose start buttons are tappable widgets (a box collider, which the guide arrow points at).</summary>
        static void OfficeContent(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            // sceneLoaded fires for every scene, including the city.
            if (scene.name != "OfficeScene") return;
            var go = new GameObject("Office");
            // Unity runs Awake of components added to an inactive object only on activation, so
            // OfficeSceneLogic first sees its slots array filled in, when activated below.
            go.SetActive(false);
            go.tag = "GameController";
            var office = go.AddComponent<OfficeSceneLogic>();
            office.slots = Enumerable.Range(0, 3).Select(i =>
            {
                JobSlot slot = Add<JobSlot>(go, "Job" + i);
                slot.startWorkButton = Add<UIButton>(slot.gameObject, "Start");
                // Start buttons at x = 0, 200 and 400, all at y = 100; with the 40-high collider
                // the top edge of Job0's button is at y = 120, where the guide arrow is expected.
                slot.startWorkButton.transform.localPosition = new Vector3(200 * i, 100, 0);
                // The collider makes the button a tap target and gives the arrow the height it
                // aims above.
                slot.startWorkButton.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 40, 1);
                slot.takeMoneyButton = Child(slot.gameObject, "TakeMoney");
                return slot;
            }).ToArray();
            go.SetActive(true);
        }

        /// <summary>A logged-in player with the office's jobs, in the city (as after the start), quest 1 open in its window.</summary>
        static TaskSlot[] QuestTasksInTheCity(TestEnv env)
        {
            LoggedIn(env);
            Singleton<Office>.instance.Reset();
            Send(RequestBehaviour.Requests.getWorks);
            Program.RegisterScenes();
            // Subscribed before the teleport, so the office's content exists by the time the help
            // looks for its job buttons.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OfficeContent;
            Singleton<SceneTeleporter>.instance.Clear();
            Singleton<SceneTeleporter>.instance.GoByShortcut("City");
            // The city must be current and its loading finished before the quest panel is built in
            // it.
            Assert.True(EngineLoop.RunUntil(() => Singleton<SceneTeleporter>.instance.IsCurrentScene("City") && !Singleton<SceneTeleporter>.instance.loadingInProgress, 30f));
            QuestScene().OpenQuest(Singleton<Quests>.instance.GetQuest(1));
            return Opened<QuestWindow>(BaseWindow.EType.QuestWindow).slotsContainerGrid.GetComponentsInChildren<TaskSlot>();
        }

        static bool InOffice()
        {
            return Singleton<SceneTeleporter>.instance.IsCurrentScene("OfficeScene") && !Singleton<SceneTeleporter>.instance.loadingInProgress;
        }

        /// <summary>A quest window prefab (Resources/Windows/type): labels, task slots with skip buttons, a reward panel.</summary>
        static void QuestWindowPrefab<T>(BaseWindow.EType type) where T : QuestWindow
        {
            var window = new GameObject(type.ToString());
            // Inactive while it is wired, so the window's Awake on instantiation finds its labels,
            // grid and prefabs already set.
            window.SetActive(false);
            var quest = window.AddComponent<T>();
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
            var rewardSlot = new GameObject("RewardSlot").AddComponent<QuestRewardSlot>();
            rewardSlot.gameObject.SetActive(false);
            rewardSlot.ammoLabel = Add<UILabel>(rewardSlot.gameObject, "Ammo");
            rewardSlot.iconSprite = Add<UISprite>(rewardSlot.gameObject, "Icon");
            rewardSlot.iconHolder = Child(rewardSlot.gameObject, "Holder");
            rewardSlot.separatorSprite = Child(rewardSlot.gameObject, "Separator");
            quest.rewardPrefab.slotPrefab = rewardSlot;
            // Registered under the path WinManager loads windows from, keyed by the window type's
            // name; a later call overwrites the same key.
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + type, quest);
        }

        static T Opened<T>(BaseWindow.EType type) where T : BaseWindow
        {
            Assert.True(Singleton<WinManager>.instance.IsWindowOpened(type), type + " is not open");
            return (T)Singleton<WinManager>.instance.GetWindow(type);
        }

        /// <summary>The city's quest panel: a QuestsWindowController over a QuestPanelSceneLogic with its slot prefab.</summary>
        static QuestsWindowController QuestScene()
        {
            var prefab = new GameObject("QuestSlot");
            // The slot prefab stays inactive; the panel instantiates its copies.
            prefab.SetActive(false);
            prefab.AddComponent<Animator>();
            var slot = prefab.AddComponent<QuestSlot>();
            slot.icon = Add<tk2dSprite>(prefab, "Icon");
            var icons = new GameObject("Icons").AddComponent<tk2dSpriteCollectionData>();
            icons.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "blank" } };
            slot.icon.Collection = icons;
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
            // Activated last, so the panel and the controller start with every reference in place.
            root.SetActive(true);

            QuestWindowPrefab<QuestWindow>(BaseWindow.EType.QuestWindow);
            QuestWindowPrefab<QuestCompleteWindow>(BaseWindow.EType.QuestComplete);
            var dialog = new GameObject("QuestDialog");
            dialog.SetActive(false);
            dialog.AddComponent<QuestDialog>().messageLabel = Add<UILabel>(dialog, "Message");
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.QuestDialog, dialog.GetComponent<QuestDialog>());
            // One frame so the panel fills its grid before the caller inspects it.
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
                Assert.Equal("ПЕРВЫЙ ГАРДЕРОБ", window.nameLabel.text);
                Assert.Equal(new[] { "20", "150", "2" }, window.rewardRoot.GetComponentsInChildren<QuestRewardSlot>().Select(r => r.ammoLabel.text));
                TaskSlot[] tasks = window.slotsContainerGrid.GetComponentsInChildren<TaskSlot>();
                Assert.Equal(new[] { "1/1", "1/3" }, tasks.Select(t => t.progressLabel.text));
                // The finished task has no skip; the unfinished one (1/3) can be skipped.
                Assert.Equal(new[] { false, true }, tasks.Select(t => t.skipButton.activeSelf));
                EngineLoop.Step();
                // Tracking goes out a frame after the window opens.
                Assert.Contains("trackQuestOpen", env.Server.Game.Received);
                Assert.False(first.newQuest);
            }
        }

        [Fact]
        public void SkippedTaskCostsItsPriceAndCompletesTheQuest()
        {
            using (var env = LoggedIn())
            {
                QuestsWindowController controller = QuestScene();
                Quests.Data first = Singleton<Quests>.instance.GetQuest(1);
                controller.OpenQuest(first);
                TaskSlot skipped = Opened<QuestWindow>(BaseWindow.EType.QuestWindow).slotsContainerGrid.GetComponentsInChildren<TaskSlot>()[1];
                skipped.OnSkipClick();
                Assert.True(EngineLoop.RunUntil(() => first.completed, 10f));
                // The player starts with 20 gold, so 20 - 15 = 5 is the skipped task's price,
                // taken on the client and on the server alike.
                Assert.Equal(15, Singleton<User>.instance.gold);
                Assert.Equal(15, env.Server.State.Gold);
                Assert.True(first.tasks[1].complete);
                // The quest window gives way to the completion window.
                EngineLoop.Step();
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.QuestWindow));
                Assert.Same(first, Opened<QuestCompleteWindow>(BaseWindow.EType.QuestComplete).quest);
            }
        }

        [Fact]
        public void CompletedQuestRewardIsReceivedOnce()
        {
            using (var env = new TestEnv(createdPlayer: true))
            {
                // The server has seen quest 1's last task done: the user record carries its QuestComplete event.
                env.Server.State.Data["quests"][0]["tasks"][1]["complete"] = "1";
                LoggedIn(env);
                QuestsWindowController controller = QuestScene();
                Quests.Data first = Singleton<Quests>.instance.GetQuest(1);
                Assert.True(first.completed);
                controller.OpenQuest(first);
                Opened<QuestCompleteWindow>(BaseWindow.EType.QuestComplete).OnGetRewardClick();
                // The reward arrives through a request, so the test waits for the coin total
                // before it reads gold and the quest list.
                Assert.True(EngineLoop.RunUntil(() => Singleton<User>.instance.coin == 1150, 10f));
                Assert.Equal(22, Singleton<User>.instance.gold);
                Assert.Null(Singleton<Quests>.instance.GetQuest(1));
                // Only active slots are counted: the completed quest's slot may stay in the grid
                // hidden.
                Assert.Equal(new[] { "2" }, controller.SlotPanel.questSlotsContainerGrid.GetChildList().Where(t => t.gameObject.activeSelf).Select(t => t.name));

                // Taken once: the client no longer asks.
                Assert.False(Singleton<Quests>.instance.ReceiveReward(first));
                Assert.Single(env.Server.Game.Received, "receiveQuestBonus");
            }
        }

        [Fact]
        public void OpenedQuestsAreKeptInTheHistoryForTheNextLogin()
        {
            using (var env = LoggedIn())
            {
                QuestsWindowController controller = QuestScene();
                controller.OpenQuest(Singleton<Quests>.instance.GetQuest(1));
                // The opened quest reaches the saved history only through updateUserData, so that
                // request must have arrived before logging in again.
                Assert.True(EngineLoop.RunUntil(() => env.Server.Game.Received.Contains("updateUserData"), 10f));
                EngineLoop.Step();

                // Same server state, emptied client: whether quest 1 is new now comes only from
                // what the server kept.
                LoggedIn(env);
                Assert.False(Singleton<Quests>.instance.GetQuest(1).newQuest);
                Assert.True(Singleton<Quests>.instance.GetQuest(2).newQuest);
            }
        }

        [Fact]
        public void QuestTaskGoButtonRunsItsHelpWithItsArrowBeforeGoingOn()
        {
            using (var env = new TestEnv(createdPlayer: true))
            {
                bool? ended = null;
                // null until the scenario finishes; the reported flag tells a stop (true) from an
                // ending (false).
                QuestHelp.QHManager.instance.OnScenarioFinished += t => ended = t;
                // Quest 1's work task: its help takes the player to the office and points at the first job.
                QuestTasksInTheCity(env)[1].OnGoClick();
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.QuestWindow));
                Assert.True(QuestHelp.QHManager.instance.inProgress);
                Assert.True(EngineLoop.RunUntil(InOffice, 30f));
                // Half a second after the scene is loaded for the help to place its arrow.
                Wait(0.5f);
                guidance.GuideArrow arrow = Object.FindObjectOfType<guidance.GuideArrow>();
                Assert.True(arrow.gameObject.activeInHierarchy);
                // Above the first job's start button (centre 0,100, half height 20).
                Assert.Equal(new Vector3(0, 120, 0), arrow.transform.localPosition);
                Assert.Null(ended);
                Tap("Office/Job0/Start");
                // Ended by the tap, not stopped.
                Assert.True(EngineLoop.RunUntil(() => ended != null, 2f));
                Assert.False(ended.Value);
                EngineLoop.Step();
                Assert.Null(Object.FindObjectOfType<guidance.GuideArrow>());
            }
        }

        [Fact]
        public void QuestHelpEndsOnATapElsewhereWhenNoTapComesOrWhileAJobRuns()
        {
            using (var env = new TestEnv(createdPlayer: true))
            {
                int ends = 0;
                QuestHelp.QHManager qh = QuestHelp.QHManager.instance;
                qh.OnScenarioFinished += t => ends++;
                QuestTasksInTheCity(env)[1].OnGoClick();
                Assert.True(EngineLoop.RunUntil(InOffice, 30f));
                Wait(0.5f);
                // A press away from the pointed button fails the help at once.
                Tap("Office/Job1/Start");
                Assert.Equal(1, ends);
                EngineLoop.Step();
                Assert.Null(Object.FindObjectOfType<guidance.GuideArrow>());

                // In the office already: the arrow comes back, and the step's time (7 s) runs out.
                qh.RunShortcut(1, "office");
                Wait(0.5f);
                Assert.True(Object.FindObjectOfType<guidance.GuideArrow>().gameObject.activeInHierarchy);
                // The step's 7 s count from the shortcut: 0.5 + 6 = 6.5 s still runs, and one more
                // second (7.5 s) is past it.
                Wait(6f);
                Assert.True(qh.inProgress);
                Wait(1f);
                Assert.Equal(2, ends);

                // While a job runs there is no first job to point at: the help ends there.
                Object.FindObjectOfType<OfficeSceneLogic>().GetFirstWork().OnStartWorkClick();
                qh.RunShortcut(1, "office");
                // With a job running, the help finds nothing to point at and ends within a frame.
                EngineLoop.Step();
                Assert.Equal(3, ends);
                Assert.Null(Object.FindObjectOfType<guidance.GuideArrow>());
            }
        }

        [Fact]
        public void NewQuestShowsItsDialogPagesFirstAndIsTrackedOnce()
        {
            using (var env = LoggedIn())
            {
                QuestsWindowController controller = QuestScene();
                Quests.Data timed = Singleton<Quests>.instance.GetQuest(2);
                controller.OpenQuest(timed);
                var dialog = Opened<QuestDialog>(BaseWindow.EType.QuestDialog);
                Assert.Equal("Привет! В выходные мы снимаем большое шоу", dialog.messageLabel.text);
                dialog.OnButtonClick();
                Assert.Equal("Победи дважды, и награда твоя", dialog.messageLabel.text);
                dialog.OnButtonClick();
                EngineLoop.Step();
                Assert.Same(timed, Opened<QuestWindow>(BaseWindow.EType.QuestWindow).quest);
                // Opened once: a refreshed list keeps it known, and opening it again neither shows the dialog nor tracks it.
                Send(RequestBehaviour.Requests.getActiveQuests);
                Assert.False(timed.newQuest);
                controller.OpenQuest(timed);
                EngineLoop.Step();
                // Two opens, one tracking request: only the first open of a new quest is tracked.
                Assert.Equal(1, env.Server.Game.Received.Count(r => r == "trackQuestOpen"));
            }
        }

        [Fact]
        public void TaskSkipWithoutEnoughGoldAsksForGoldInstead()
        {
            using (var env = LoggedIn())
            {
                QuestsWindowController controller = QuestScene();
                // Quest 2's task costs 40 gold; the player has 20.
                Quests.TaskT task = Singleton<Quests>.instance.GetQuest(2).tasks[0];
                // Refused before any request, so the server is never asked and the gold stays at
                // 20.
                Assert.False(controller.SkipTask(task));
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.NotEnoughMoney));
                EngineLoop.Step();
                Assert.DoesNotContain("skipTask", env.Server.Game.Received);
                Assert.Equal(20, Singleton<User>.instance.gold);
                Assert.False(Singleton<Quests>.instance.GetQuest(2).tasks[0].complete);
            }
        }

        [Fact]
        public void ExpiredTimedQuestClosesItsWindowAndAsksForTheList()
        {
            using (var env = new TestEnv(createdPlayer: true))
            {
                // One second left on the timed quest when the list arrives.
                env.Server.State.Data["quests"][1]["endIn"] = 1;
                env.Server.State.Data["quests"][1]["pre_dialog"] = "";
                LoggedIn(env);
                QuestsWindowController controller = QuestScene();
                controller.OpenQuest(Singleton<Quests>.instance.GetQuest(2));
                QuestWindow window = Opened<QuestWindow>(BaseWindow.EType.QuestWindow);
                Assert.True(EngineLoop.RunUntil(() => window.timerView.activeSelf, 1f));
                // Under a second is left, so the timer reads zero minutes.
                Assert.StartsWith("0:0", window.timerLabel.text);
                // endIn is the time left (in real seconds) from when the list came; the slot's timer then asks for the list again.
                System.Threading.Thread.Sleep(2100);
                Wait(1.5f);
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.QuestWindow));
                // Login already asked for the list once, so more than one request means the
                // expired timer asked again.
                Assert.True(env.Server.Game.Received.Count(r => r == "getActiveQuests") > 1);
                Assert.Null(Singleton<Quests>.instance.GetQuest(2));
            }
        }
    }
}
