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
            return LoggedIn(new TestEnv(createdPlayer: true));
        }

        static TestEnv LoggedIn(TestEnv env)
        {
            Singleton<WinManager>.instance.Restart();
            Singleton<User>.instance.Reset();
            Singleton<Quests>.instance.Reset();
            Send(RequestBehaviour.Requests.getCurrentUser);
            Send(RequestBehaviour.Requests.getActiveQuests);
            // The sprite collections' index, as the data loading reads it (quest slots draw their icons).
            bool icons = false;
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
            EngineLoop.RunUntil(() => false, seconds);
        }

        /// <summary>A finger pressed and lifted on the widget, as the UI camera reports it.</summary>
        static void Tap(string widget)
        {
            GameObject go = GameObject.Find(widget);
            UICamera.Notify(go, "OnPress", true);
            UICamera.Notify(go, "OnPress", false);
        }

        /// <summary>A tappable widget (its box collider is what the guide arrow points at).</summary>
        static GameObject Widget(string name, float x, float y)
        {
            var go = new GameObject(name);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.AddComponent<BoxCollider>().size = new Vector3(100, 40, 1);
            return go;
        }

        // Quest help data as QHManager.Load reads it: macros with arguments, scenarios by shortcut.
        const string HelpData = @"{
            'macros': {
                'tap': { 'arguments': ['widget', 'pos=top'], 'commands': [ { 'type': 'widget_tap', 'widget': '[widget]', 'arrow': { 'pos': '[pos]' } } ] },
                'nothing': { 'arguments': [], 'commands': [] } },
            'scenarios': {
                'work': [
                    { 'type': 'check_control_panel_opening', 'widget': 'ControlPanel', 'cases': [
                        { 'name': 'tap', 'arguments': { 'widget': 'PanelButton' } }, { 'name': 'nothing', 'arguments': {} } ] },
                    { 'type': 'macro', 'name': 'tap', 'arguments': { 'widget': 'OfficeButton', 'pos': 'left' } },
                    { 'type': 'wait_for_scene', 'name': 'OfficeScene' },
                    { 'type': 'scroll_to_object', 'name': 'WorkBuilding' },
                    { 'type': 'widget_tap', 'widget': 'WorkSlot' } ],
                'lost': [ { 'type': 'widget_tap', 'widget': 'NoSuchButton', 'max_time': 1 }, { 'type': 'widget_tap', 'widget': 'OfficeButton' } ],
                'slow': [ { 'type': 'widget_tap', 'widget': 'OfficeButton', 'max_time': 2 } ] } }";

        static QuestHelp.QHManager Help(System.Action<bool> onFinish)
        {
            QuestHelp.QHManager qh = QuestHelp.QHManager.instance;
            qh.Load(SimpleJSON.JSON.Parse(HelpData.Replace('\'', '"')));
            qh.OnScenarioFinished += onFinish;
            return qh;
        }

        /// <summary>The city's control panel (hidden) and the office button.</summary>
        static CityControllPanel City()
        {
            var go = new GameObject("ControlPanel");
            go.SetActive(false);
            var panel = go.AddComponent<CityControllPanel>();
            panel.panelContent = Child(go, "Content");
            go.SetActive(true);
            Widget("PanelButton", -500, -300);
            Widget("OfficeButton", 200, 100);
            return panel;
        }

        /// <summary>The office button's action.</summary>
        static void GoToWork()
        {
            Singleton<SceneTeleporter>.instance.GoByShortcut("work");
        }

        /// <summary>Runs the body from the start scene (as after the game's restart), with the scenes the host makes and the office's content.</summary>
        static void WithScenes(System.Action body)
        {
            Program.RegisterScenes();
            Singleton<SceneTeleporter>.instance.Clear();
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OfficeContent;
            try { body(); }
            finally { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OfficeContent; }
        }

        /// <summary>The office scene's content, made when the engine loads it: the scroller with the work building, and a work slot.</summary>
        static void OfficeContent(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            if (scene.name != "OfficeScene") return;
            var city = new GameObject("OfficeView");
            var scroller = Child(city, "Scroller");
            scroller.tag = "CameraScroller";
            var camera = Child(city, "Camera").AddComponent<MovingCamera>();
            camera.borderPositions = new[] { -1000f, 2000f };
            scroller.AddComponent<CameraScroller>().movableCamera = camera;
            Child(scroller, "WorkBuilding").transform.localPosition = new Vector3(6, 0, 0);
            Widget("WorkSlot", 0, 0);
        }

        /// <summary>The tutorial's view as its prefab holds it: the guide camera, panel, arrow, message window and hole.</summary>
        static tutorial.TutorialRoot TutorialView()
        {
            var go = new GameObject("TutorialRoot");
            go.SetActive(false);
            var root = go.AddComponent<tutorial.TutorialRoot>();
            root.Root = go.AddComponent<NGUIUtilScalableUIRoot>();
            var camera = Child(go, "Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<UICamera>();
            root.ViewCamera = camera.AddComponent<guidance.GuideCamera>();
            root.Panel = Add<UIPanel>(go, "Panel");
            root.EventHandler = go.AddComponent<guidance.GuideEventHandler>();
            var arrow = new GameObject("Arrow");
            arrow.SetActive(false);
            root.ArrowPrefab = arrow.AddComponent<guidance.GuideArrow>();
            root.ArrowPrefab.alphaTweener = arrow.AddComponent<TweenAlpha>();
            var window = new GameObject("MessageWindow");
            window.SetActive(false);
            root.WindowPrefab = window.AddComponent<tutorial.TutorialMessageWindow>();
            root.WindowPrefab.textLabel = Add<UILabel>(window, "Text");
            root.WindowPrefab.nextButton = Child(window, "Next");
            root.WindowPrefab.topAnchor = Child(go, "Top").transform;
            root.WindowPrefab.topAnchor.localPosition = new Vector3(0, 250, 0);
            var hole = new GameObject("Hole");
            hole.SetActive(false);
            root.HolePrefab = hole.AddComponent<tutorial.TutorialHole>();
            var piece = new GameObject("Dim");
            piece.SetActive(false);
            root.HolePrefab.ViewPrefab = piece.AddComponent<tutorial.FillSlicedSprite>();
            go.SetActive(true);
            return root;
        }

        /// <summary>A quest window prefab (Resources/Windows/type): labels, task slots with skip buttons, a reward panel.</summary>
        static void QuestWindowPrefab<T>(BaseWindow.EType type) where T : QuestWindow
        {
            var window = new GameObject(type.ToString());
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
            root.SetActive(true);

            QuestWindowPrefab<QuestWindow>(BaseWindow.EType.QuestWindow);
            QuestWindowPrefab<QuestCompleteWindow>(BaseWindow.EType.QuestComplete);
            var dialog = new GameObject("QuestDialog");
            dialog.SetActive(false);
            dialog.AddComponent<QuestDialog>().messageLabel = Add<UILabel>(dialog, "Message");
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.QuestDialog, dialog.GetComponent<QuestDialog>());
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
                Assert.Equal("Q_FIRST_WARDROBE", window.nameLabel.text);
                Assert.Equal(new[] { "20", "150", "2" }, window.rewardRoot.GetComponentsInChildren<QuestRewardSlot>().Select(r => r.ammoLabel.text));
                TaskSlot[] tasks = window.slotsContainerGrid.GetComponentsInChildren<TaskSlot>();
                Assert.Equal(new[] { "1/1", "1/3" }, tasks.Select(t => t.progressLabel.text));
                Assert.Equal(new[] { false, true }, tasks.Select(t => t.skipButton.activeSelf));
                EngineLoop.Step();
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
                Assert.True(EngineLoop.RunUntil(() => Singleton<User>.instance.coin == 1150, 10f));
                Assert.Equal(22, Singleton<User>.instance.gold);
                Assert.Null(Singleton<Quests>.instance.GetQuest(1));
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
                Assert.True(EngineLoop.RunUntil(() => env.Server.Game.Received.Contains("updateUserData"), 10f));
                EngineLoop.Step();

                LoggedIn(env);
                Assert.False(Singleton<Quests>.instance.GetQuest(1).newQuest);
                Assert.True(Singleton<Quests>.instance.GetQuest(2).newQuest);
            }
        }

        [Fact]
        public void QuestHelpScenarioRunsItsCommandsInOrderAndEnds()
        {
            using (var env = new TestEnv(createdPlayer: true))
            {
                WithScenes(() =>
                {
                    bool? ended = null;
                    QuestHelp.QHManager qh = Help(t => ended = t);
                    CityControllPanel panel = City();
                    qh.RunShortcut(1, "work");
                    // The panel is hidden: the switch runs the macro that points at its button first.
                    Wait(0.5f);
                    Tap("PanelButton");
                    panel.TogglePanel();
                    Wait(0.5f);
                    Tap("OfficeButton");
                    GoToWork();
                    Assert.True(EngineLoop.RunUntil(() => GameObject.Find("WorkSlot") != null && !Singleton<SceneTeleporter>.instance.loadingInProgress, 30f));
                    // Scrolls to the work building, then waits on the work slot.
                    Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<MovingCamera>().transform.position.x == 6f, 10f));
                    Wait(0.5f);
                    Assert.True(qh.inProgress);
                    Tap("WorkSlot");
                    Assert.True(EngineLoop.RunUntil(() => ended != null, 5f));
                    Assert.False(ended.Value);
                    Assert.False(qh.inProgress);
                });
            }
        }

        [Fact]
        public void QuestHelpEndsWhenItsTargetIsMissingOrNoTapComes()
        {
            using (var env = new TestEnv(createdPlayer: true))
            {
                int ends = 0;
                QuestHelp.QHManager qh = Help(t => ends++);
                City();
                // No tap can come on a missing widget: its step fails when its time runs out, and the
                // scenario ends there, before the office button's step.
                qh.RunShortcut(1, "lost");
                Wait(0.5f);
                Assert.Equal(0, ends);
                Wait(1f);
                Assert.Equal(1, ends);
                Assert.False(qh.inProgress);
                Assert.Null(Object.FindObjectOfType<QuestHelp.QHView>());
                // A step's time runs out (max_time 2 s).
                qh.RunShortcut(1, "slow");
                Wait(1.5f);
                Assert.True(qh.inProgress);
                Wait(1f);
                Assert.Equal(2, ends);
                // A press away from the pointed widget fails it at once.
                qh.RunShortcut(1, "slow");
                Wait(0.5f);
                Tap("PanelButton");
                Assert.Equal(3, ends);
                Assert.False(qh.inProgress);
            }
        }

        [Fact]
        public void GuideScenarioPointsArrowsAtItsWidgetsAndStepsOn()
        {
            using (var env = new TestEnv(createdPlayer: true))
            {
                bool? ended = null;
                QuestHelp.QHManager qh = Help(t => ended = t);
                City();
                qh.Load(SimpleJSON.JSON.Parse(@"{ ""scenarios"": { ""guide"": [
                    { ""type"": ""widget_tap"", ""widget"": ""OfficeButton"", ""arrow"": { ""pos"": ""top"", ""shift"": 10 } },
                    { ""type"": ""widget_tap"", ""widget"": ""PanelButton"", ""arrow"": { ""pos"": ""right"" } } ] } }"));
                qh.RunShortcut(0, "guide");
                Wait(0.5f);
                guidance.GuideArrow arrow = Object.FindObjectOfType<guidance.GuideArrow>();
                Assert.True(arrow.gameObject.activeInHierarchy);
                // Above the office button (centre 200,100, half height 20) by the shift.
                Assert.Equal(new Vector3(200, 130, 0), arrow.transform.localPosition);
                Tap("OfficeButton");
                Wait(0.5f);
                // Right of the panel button (centre -500,-300, half width 50), turned to point left.
                Assert.Equal(new Vector3(-450, -300, 0), arrow.transform.localPosition);
                Assert.Equal(270f, arrow.transform.localRotation.eulerAngles.z, 1);
                Tap("PanelButton");
                Assert.True(EngineLoop.RunUntil(() => ended != null, 2f));
                EngineLoop.Step();
                Assert.Null(Object.FindObjectOfType<guidance.GuideArrow>());
            }
        }

        [Fact]
        public void TutorialRunsItsStepsWithHoleAndMessageAndReportsThem()
        {
            using (var env = new TestEnv(createdPlayer: true))
            {
                WithScenes(() =>
                {
                    bool? ended = null;
                    tutorial.TutorialRoot root = TutorialView();
                    // The shop button in the game's UI, which the UI root scales as it scales the tutorial.
                    Widget("ShopButton", 100, -100).transform.SetParent(root.transform, false);
                    new tutorial.TutorialScenario(root, t => ended = t).StartScenario(SimpleJSON.JSON.Parse(@"[
                        { ""type"": ""message"", ""step"": ""hello"", ""message"": { ""text"": ""TUT_HELLO"" } },
                        { ""type"": ""widget_tap"", ""step"": ""open_shop"", ""widget"": ""ShopButton"", ""arrow"": { ""pos"": ""top"" },
                          ""hole"": { ""expand"": 10 }, ""message"": { ""text"": ""TUT_TAP_SHOP"" } },
                        { ""type"": ""wait_for_scene"", ""step"": ""at_work"", ""name"": ""OfficeScene"" } ]").AsArray);
                    EngineLoop.Step();
                    var window = root.GetComponentInChildren<tutorial.TutorialMessageWindow>();
                    var hole = root.GetComponentInChildren<tutorial.TutorialHole>(true);
                    Assert.Equal("TUT_HELLO", window.data.textKey);
                    Assert.True(window.nextButton.activeSelf);
                    Assert.False(hole.gameObject.activeSelf);

                    window.OnNext();
                    Wait(0.5f);
                    // The widget step: the window moves up, has no next button, and the hole is cut around the button.
                    Assert.Equal("TUT_TAP_SHOP", window.data.textKey);
                    Assert.False(window.nextButton.activeSelf);
                    Assert.Equal(root.WindowPrefab.topAnchor.position, window.transform.position);
                    Assert.True(hole.gameObject.activeSelf);
                    // The dimming covers twice the 960x640 root from its corner (-960, 640), less the button's
                    // 100x40 box at (100, -100) grown by the expand.
                    tutorial.FillSlicedSprite dim = Assert.Single(hole.GetComponentsInChildren<tutorial.FillSlicedSprite>());
                    Assert.Equal(new Rect(1005, 715, 110, 50), dim.centerPos);
                    Assert.Equal(1920 * 1280 - 110 * 50, dim.filledArea);
                    Tap("ShopButton");
                    GoToWork();
                    Assert.True(EngineLoop.RunUntil(() => ended != null, 30f));
                    Assert.False(ended.Value);
                    EngineLoop.RunUntil(() => env.Server.State.User["tutorialSteps"] != null && env.Server.State.User["tutorialSteps"].AsArray().Count == 3, 5f);
                    Assert.Equal("[\"hello\",\"open_shop\",\"at_work\"]", env.Server.State.User["tutorialSteps"].ToJsonString());
                });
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
                Assert.Equal("Q_WEEKEND_SHOW_P1", dialog.messageLabel.text);
                dialog.OnButtonClick();
                Assert.Equal("Q_WEEKEND_SHOW_P2", dialog.messageLabel.text);
                dialog.OnButtonClick();
                EngineLoop.Step();
                Assert.Same(timed, Opened<QuestWindow>(BaseWindow.EType.QuestWindow).quest);
                // Opened once: a refreshed list keeps it known, and opening it again neither shows the dialog nor tracks it.
                Send(RequestBehaviour.Requests.getActiveQuests);
                Assert.False(timed.newQuest);
                controller.OpenQuest(timed);
                EngineLoop.Step();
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
                env.Server.State.Data["quests"][1]["endIn"] = 1;
                env.Server.State.Data["quests"][1]["pre_dialog"] = "";
                LoggedIn(env);
                QuestsWindowController controller = QuestScene();
                controller.OpenQuest(Singleton<Quests>.instance.GetQuest(2));
                QuestWindow window = Opened<QuestWindow>(BaseWindow.EType.QuestWindow);
                Assert.True(EngineLoop.RunUntil(() => window.timerView.activeSelf, 1f));
                Assert.StartsWith("0:0", window.timerLabel.text);
                // endIn is the time left (in real seconds) from when the list came; the slot's timer then asks for the list again.
                System.Threading.Thread.Sleep(2100);
                Wait(1.5f);
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.QuestWindow));
                Assert.True(env.Server.Game.Received.Count(r => r == "getActiveQuests") > 1);
                Assert.Null(Singleton<Quests>.instance.GetQuest(2));
            }
        }
    }
}
