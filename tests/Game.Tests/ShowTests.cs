/*
 * Runs the TV show's flows end to end against the environment's server and checks the state the
 * client and the server reach. LoggedIn seeds the server's user and then fetches the shop and the
 * user. It brings up the network and the sprite collections, registers the scenes, and hooks
 * LoadShowScene so that every load of the Show scene builds that scene's objects through ShowScene
 * and Make. Tests then call presenters or buttons and step frames with Wait until a condition
 * holds, while ShowViews answers the presenter's animation events one callback a frame. Dispose
 * unhooks the scene handler and resets the shared singletons, so each test must start with its own
 * LoggedIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using FlirtCity.ShowRoom;
using Show.View.TargetSelect;
using ShowLogic;
using UnityEngine;
using winSystem;
using Xunit;
using static Game.Tests.TestEnv;

namespace Game.Tests
{
    /// <summary>
    /// The TV show: show type select, target select, the main show with skills and cheats, the quiz and the
    /// show room, through the real RequestBehaviour against the GameServer stand-in (data/show.json), with the scene's
    /// objects built as the scene holds them. The animation views' part (an animation ends, the view calls the
    /// presenter back) is played by ShowViews, one callback a frame.
    /// </summary>
    [Collection("Engine")]
    public class ShowTests : IDisposable
    {
        /// <summary>
        /// Cheat ids passed to UseCheat and IsCheatBlocked. The main show test expects Points to
        /// add exactly 20 to the user's score, and expects Gracefully and Kill to leave a
        /// percentage bonus pending.
        /// </summary>
        const int Points = 501, Gracefully = 502, Kill = 503, Petard = 504;

        /// <summary>
        /// Shortcuts to process-wide singletons. They outlive a single test, which is why Dispose
        /// resets them.
        /// </summary>
        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }
        static TVShow Show { get { return Singleton<TVShow>.instance; } }
        static User Player { get { return Singleton<User>.instance; } }

        /// <summary>
        /// xUnit calls this after every test. Removing the handler keeps a later test's Show scene
        /// load from running a stale hook, and the resets keep show state and open windows from
        /// leaking into the next test.
        /// </summary>
        public void Dispose()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LoadShowScene;
            Show.Reset();
            Singleton<WinManager>.instance.Restart();
        }

        /// <summary>
        /// Sends every request in the given order and settles only once, after the last one.
        /// LoggedIn relies on this order: getShop goes out before getCurrentUser.
        /// </summary>
        static void Ask(params RequestBehaviour.Requests[] requests)
        {
            foreach (var r in requests) Requests.Send(r);
            Settle();
        }

        /// <summary>Steps frames until done, for up to 20 s of real time (the answers come over HTTP).</summary>
        static void Wait(Func<bool> done, string what)
        {
            // Real time is measured rather than frames, so a slow frame does not shorten the
            // limit. The condition is checked before any step, so a condition that already holds
            // returns without running a frame.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                // On timeout the failure names the wait and the presenter's state, for example
                // "turn 2 (show state Battle)".
                Assert.True(clock.Elapsed.TotalSeconds < 20, what + " (show state " + Show.GetPresenter().state + ")");
                EngineLoop.Step();
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>A logged-in man of the level with energy for a show.</summary>
        static TestEnv LoggedIn(int level = 5, int energy = 10)
        {
            // The user fields are written before getCurrentUser is sent, so the client reads these
            // values rather than the server's defaults.
            var env = new TestEnv(createdPlayer: true);
            var state = env.Server.State;
            state.User["level"] = level;
            state.User["sex"] = "m";
            state.User["nameFirst"] = "Me";
            // Energy is an object holding the count and nextAfter, and maxEnergy equals the count,
            // so the player starts full. With the default of 10, a show that costs 3 leaves 7, as
            // the target select test expects.
            state.User["energy"] = new JsonObject { ["energy"] = energy, ["nextAfter"] = 0 };
            state.User["maxEnergy"] = energy;
            // Windows and the presenter are cleared before the user arrives, so nothing from an
            // earlier test reacts to the new user.
            Singleton<WinManager>.instance.Restart();
            Show.GetPresenter().Reset();
            Ask(RequestBehaviour.Requests.getShop, RequestBehaviour.Requests.getCurrentUser);
            // The anonymous player's network and the sprite collections, as the start leaves them.
            Singleton<Social.SNManager>.instance.InitNetwork(false);
            // The sprite callback and the network flag are separate, so Wait needs both before
            // continuing.
            bool icons = false;
            CollectionManager.Init(() => icons = true);
            Wait(() => icons && Singleton<Social.SNManager>.instance.isNetworkInited, "network and sprites");
            // The scenes load with their contents, the show scene with what ShowScene builds.
            Program.RegisterScenes();
            // The teleporter is cleared before the handler is hooked. Every scene loaded after
            // this point goes through LoadShowScene, and Dispose removes the handler again.
            Singleton<SceneTeleporter>.instance.Clear();
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += LoadShowScene;
            return env;
        }

        /// <summary>
        /// Compares the loaded scene's name with the enum name and ignores every other scene, so
        /// only Show loads get the built objects.
        /// </summary>
        static void LoadShowScene(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            if (scene.name == SceneData.E_Name.Show.ToString()) ShowScene();
        }

        /// <summary>
        /// Builds a component as a scene would hold it. The object stays inactive while the fields
        /// are filled, so the component's Awake and OnEnable run only after its references exist.
        /// Only public instance fields are filled, walked level by level up the base types until a
        /// type from the engine's own assembly is reached.
        /// </summary>
        static T Make<T>(string name, Transform parent = null, int depth = 0) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            // The UI fields point at children, prefab fields at inactive objects of their own, as the editor leaves them.
            for (Type t = typeof(T); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Fields that already hold an object, abstract field types and anything past
                    // depth 4 are skipped. The depth cap ends recursion through component fields:
                    // a Make at depth 5 fills nothing.
                    if (f.GetValue(c) as UnityEngine.Object != null || f.FieldType.IsAbstract || depth > 4) continue;
                    // Any name containing "refab" counts as a prefab, so both slotPrefab and
                    // PrefabIcon match. A prefab gets a parentless object kept across loads; every
                    // other field gets a child of this component.
                    bool prefab = f.Name.IndexOf("refab", StringComparison.Ordinal) >= 0;
                    Transform at = prefab ? null : c.transform;
                    // A prefab GameObject is left active, while a prefab component below is
                    // deactivated after it is built.
                    if (f.FieldType == typeof(GameObject)) f.SetValue(c, Asset(Child(f.Name, at), prefab));
                    else if (f.FieldType == typeof(Transform)) f.SetValue(c, Child(f.Name, at).transform);
                    else if (typeof(botDrawerSystem.BotDrawerBasic).IsAssignableFrom(f.FieldType))
                        f.SetValue(c, BotDrawer(f.FieldType, f.Name, at));
                    else if (f.FieldType == typeof(Camera))
                        f.SetValue(c, Child(f.Name, at).AddComponent(f.FieldType));
                    else if (typeof(Component).IsAssignableFrom(f.FieldType))
                    {
                        // Calls Make again for the field's runtime type through reflection, one
                        // level deeper. A failure inside that call surfaces wrapped in a
                        // TargetInvocationException.
                        var made = (Component)typeof(ShowTests).GetMethod("Make", BindingFlags.NonPublic | BindingFlags.Static)
                            .MakeGenericMethod(f.FieldType).Invoke(null, new object[] { f.Name, at, depth + 1 });
                        // The component is kept across loads and then switched off, so it acts as
                        // a template instead of a live object.
                        if (prefab) Asset(made.gameObject, true).SetActive(false);
                        f.SetValue(c, made);
                    }
                }
            // Children were activated inside their own Make, but under an inactive parent they are
            // not active in the hierarchy. Their Awake therefore waits for this line, whereas
            // parentless prefab objects have already woken.
            go.SetActive(true);
            return c;
        }

        /// <summary>A player drawer whose slot sprite starts on the body collection's blank sprite.</summary>
        static Component BotDrawer(Type type, string name, Transform at)
        {
            // The drawer sits on a child. Its slotPrefab is a fresh root object, kept across loads
            // and inactive, and carries the blank sprite from Program.BlankSprite.
            var drawer = (botDrawerSystem.BotDrawerBasic)Child(name, at).AddComponent(type);
            drawer.slotPrefab = Asset(new GameObject("DrawerSlot"), true);
            drawer.slotPrefab.SetActive(false);
            Program.BlankSprite(drawer.slotPrefab);
            return drawer;
        }

        /// <summary>A prefab or art asset: not ended by scene loads.</summary>
        static GameObject Asset(GameObject go, bool asset)
        {
            // With asset false the object is returned untouched. Callers pass root objects here,
            // since the prefabs and windows are created without a parent.
            if (asset) UnityEngine.Object.DontDestroyOnLoad(go);
            return go;
        }

        /// <summary>
        /// A null parent leaves a root object. SetParent with false keeps local values rather than
        /// world position.
        /// </summary>
        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>The show scene: ShowSceneLogic on the "GameController" object with the rivals' cards, the top panel, the views,
        /// the show's buttons (the object tagged "ButtonBehavier") and the win window's manager.</summary>
        static ShowViews ShowScene()
        {
            // TopPanel is a root of its own, not a child of the show scene object.
            Make<TopPanel>("TopPanel");
            var go = new GameObject("ShowScene");
            // The scene object stays inactive until every reference below is assigned. The
            // GameController tag lets code that looks objects up by tag find ShowSceneLogic.
            go.SetActive(false);
            go.tag = "GameController";
            var logic = go.AddComponent<ShowSceneLogic>();
            logic.targetSelectView = Make<TargetSelectContainerView>("Targets", go.transform);
            // Three cards, matching the three rivals the tests wait for. Each card's select
            // animation is cleared, and its stars drawer gets three star children, so card i can
            // show i + 1 stars.
            logic.targetSelectView.targetInfos = Enumerable.Range(0, 3).Select(i =>
            {
                var card = Make<TargetChooseInfo>("Target" + i, logic.targetSelectView.transform);
                card.selectAnim = null;
                card.starsDrawer.stars = Enumerable.Range(0, 3).Select(s => Child("Star" + s, card.starsDrawer.transform)).ToArray();
                return card;
            }).ToArray();
            // ShowViews subscribes in Start, which runs only after the object is activated at the
            // end of this method.
            var views = go.AddComponent<ShowViews>();
            // The buttons object is a root of its own with the tag "ButtonBehavier".
            var buttons = new GameObject("ButtonBehavier");
            buttons.tag = "ButtonBehavier";
            var manager = go.AddComponent<WinShowWindowManager>();
            manager.buttonBehavier = buttons.AddComponent<TVShowButtonBehavier>();
            // The win window comes from WinManager at build time, so a test that needs a
            // particular window instance registers it before the scene is built.
            manager.winWindow = (WinShowWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.WinShowWindow);
            manager.dropItemsController = Make<DropItems.Show.DIWinWindowController>("Drops", go.transform);
            go.SetActive(true);
            // LoadShowScene discards this return value, so tests find the views with
            // FindObjectOfType.
            return views;
        }

        /// <summary>The show room scene's views: the row of set slots over a grid, the item dialog and the hint.</summary>
        static ShowRoomViewsController ShowRoom()
        {
            // Make has already filled slotsController and its scroll view. The grid is built under
            // the slots and pointed at the controller's own slotsGrid, so the container and the
            // controller share one grid.
            var room = Make<ShowRoomViewsController>("ShowRoom");
            var slots = room.slotsController;
            var grid = Make<OneGridSlotsContainer>("Grid", slots.transform);
            grid.grid = slots.slotsGrid;
            slots.slotsContainer = grid;
            // The content template is deactivated after it is built. It is not kept across loads.
            slots.slotContentPrefab = Make<ShowRoomSlot>("ContentPrefab");
            slots.slotContentPrefab.gameObject.SetActive(false);
            // One visible row of five slots.
            slots.visibleRowsCount = 1;
            slots.slotsInRow = 5;
            slots.mScroll = slots.scrollView;
            // The scroll fields mScroll and mPanel are set by hand. The panel is added on the
            // scroll view's object.
            slots.mPanel = slots.scrollView.gameObject.AddComponent<UIPanel>();
            return room;
        }

        static T RegisterWindow<T>(BaseWindow.EType type) where T : BaseWindow
        {
            // The window is built, kept across loads, deactivated and stored in Resources under
            // WINDOWS_RESOURCE_PATH followed by the enum name, for example "WinShowWindow".
            T window = Make<T>(type.ToString());
            Asset(window.gameObject, true).SetActive(false);
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + type, window);
            return window;
        }

        /// <summary>The type chosen and the show scene loaded (as a door does), the target at the index chosen; returns once the battle waits for the user.</summary>
        static MainShowPresenter StartShow(int type, int targetIndex)
        {
            // Teleporting loads the Show scene, and LoadShowScene builds it. The wait needs both
            // the three rivals and the built views, because the choice below depends on the cards
            // and on ShowViews' callbacks.
            Show.SelectType(type);
            Singleton<SceneTeleporter>.instance.GoByShortcut(SceneData.E_Name.Show.ToString());
            Wait(() => Show.targets.Count == 3 && UnityEngine.Object.FindObjectOfType<ShowViews>() != null, "rivals offered in the show scene");
            // ChooseTarget must accept the choice. The second wait returns only once the battle
            // has begun and it is the user's turn.
            Assert.True(Show.GetTSPresenter().ChooseTarget(targetIndex));
            Wait(() => Show.GetPresenter().state == TVShowPresenter.EState.Battle && Show.isUserTurn, "the battle starts");
            // The quiz test casts this result to QuizShowPresenter.
            return Show.GetMSPresenter();
        }

        /// <summary>
        /// Reads the score at the presenter's userIndex rather than assuming the user is player 0.
        /// </summary>
        static int UserScore { get { return Show.playerScore[Show.GetMSPresenter().userIndex]; } }

        [Fact]
        public void ShowTypeSelectOpensTheDoorsOfThePlayersLevel()
        {
            // Level 5 opens the VIP door, which is door 1 and lock 0, because the locks cover
            // doors 1 to 4.
            using (var env = LoggedIn(level: 5))
            {
                var go = new GameObject("ShowTypeSelect");
                go.SetActive(false);
                var select = go.AddComponent<ShowTypeSelectSceneLogic>();
                select.doors = Enumerable.Range(0, 5).Select(i => Make<TVShowDoorHolder>("Door" + i, go.transform)).ToArray();
                select.DoorLocks = Enumerable.Range(1, 4).Select(i => Make<DoorLock>("Lock" + i, go.transform)).ToArray();
                select.showInfo = Make<ShowInfoWindow>("Info", go.transform);
                select.showInfo.gameObject.SetActive(false);
                go.SetActive(true);
                // One frame lets the select logic start. Lock 0 is still locked then and unlocks
                // only in a later frame.
                EngineLoop.Step();
                Assert.True(select.DoorLocks[0].isLocked);
                Wait(() => !select.DoorLocks[0].isLocked, "the VIP door (level 5) unlocks");

                // Door 0's cost label reads "3" and the next lock shows level 15. The blind show
                // stays closed at this level.
                Assert.Equal("3", select.doors[0].energyCostLabel.text);
                Assert.True(select.DoorLocks[1].isLocked);
                Assert.Equal("15", select.DoorLocks[1].levelLabel.text);
                Assert.True(ShowTypeSelectSceneLogic.IsDoorOpened(ShowTypeSelectSceneLogic.EShowType.vip));
                Assert.False(ShowTypeSelectSceneLogic.IsDoorOpened(ShowTypeSelectSceneLogic.EShowType.blind));

                // A locked door does nothing; a door the energy can't pay offers energy instead of the show.
                select.doors[2].OnDoorClick();
                select.doors[4].OnDoorClick();
                Wait(() => Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.BuyEnergy), "the buy-energy window");
                // Neither the locked door nor the unaffordable door asked the server for rivals.
                Assert.DoesNotContain("getShowTargets", env.Server.Game.Received);
                // The info button toggles the info window: the first click shows it and the second
                // hides it.
                select.doors[1].OnDoorInfoClick();
                Assert.True(select.showInfo.gameObject.activeSelf);
                select.doors[1].OnDoorInfoClick();
                Assert.False(select.showInfo.gameObject.activeSelf);
                select.doors[1].OnDoorClick();
                Wait(() => Show.targets.Count == 3, "the VIP show's rivals arrive");
                Assert.Equal(ShowType.Vip, Show.type);
                // Only the VIP door's click asked for rivals, exactly once.
                Assert.Equal(1, env.Server.Game.Received.Count(r => r == "getShowTargets"));
            }
        }

        [Fact]
        public void TargetSelectListsRivalsWithStarsAndProfitAndStartsTheShow()
        {
            using (var env = LoggedIn())
            {
                // ShowScene is called directly here, not through a scene load, so the sceneLoaded
                // hook plays no part.
                Show.SelectType(ShowType.Classic);
                ShowScene();
                Wait(() => Show.targets.Count == 3, "rivals offered");
                var cards = UnityEngine.Object.FindObjectOfType<TargetSelectContainerView>().targetInfos;
                // The rivals come sorted by their summed three skills, weakest first. Card i shows
                // rival i's name, a "+" silver profit label and i + 1 stars, and the third rival
                // pays more than the first.
                int[] skills = Show.targets.targets.Select(t => t.playerInfo.GetTotalSkill(0) + t.playerInfo.GetTotalSkill(1) + t.playerInfo.GetTotalSkill(2)).ToArray();
                Assert.Equal(skills.OrderBy(s => s), skills);
                for (int i = 0; i < 3; i++)
                {
                    var target = Show.targets.Get(i);
                    Assert.False(target.playerInfo.sex);
                    Assert.Equal(target.playerInfo.name, cards[i].nameLabel.text);
                    Assert.Equal("+" + target.profit.silver, cards[i].silverLabel.text);
                    Assert.Equal(i + 1, cards[i].starsDrawer.count);
                }
                Assert.True(Show.targets.Get(2).profit.silver > Show.targets.Get(0).profit.silver);

                // Once the card click has started a show, a second choice is refused.
                cards[1].Click();
                Assert.False(Show.GetTSPresenter().ChooseTarget(2));
                Wait(() => Show.GetPresenter().state == TVShowPresenter.EState.Battle, "the show starts");
                Assert.Equal(Show.targets.Get(1).playerInfo.id, Show.target.id);
                Assert.Equal(3, Show.players.Count);
                // Energy drops from 10 to 7 and the first card is hidden after the start.
                Assert.Equal(7, Player.energy);
                Assert.False(cards[0].gameObject.activeSelf);
            }
        }

        [Fact]
        public void MainShowTurnsSkillsAndCheatsScoreAndTheWinnerIsRewarded()
        {
            using (var env = LoggedIn())
            {
                // Registered before StartShow builds the scene, because ShowScene fetches this
                // window from WinManager. The animator is cleared first.
                RegisterWindow<WinShowWindow>(BaseWindow.EType.WinShowWindow).animator = null;
                var show = StartShow(ShowType.Classic, 0);
                var views = UnityEngine.Object.FindObjectOfType<ShowViews>();
                // A standalone skill button for skill 2, bound to the running presenter through
                // Init.
                var button = Make<TVShowSkillButton>("Skill2");
                button.skillId = 2;
                button.Init(show);

                // Each skill plays one turn. showTurn 2 means the user's first skill has been
                // answered and scored.
                button.UseSkill();
                Wait(() => show.showTurn == 2 && Show.isUserTurn, "turn 2");
                Assert.True(UserScore > 0);

                int silver = env.Server.State.Silver;
                // Each cheat must be accepted and is blocked afterwards. The loop waits for the
                // user's turn to come back before the next cheat.
                foreach (int cheat in new[] { Points, Gracefully, Kill, Petard })
                {
                    int before = UserScore;
                    Assert.True(show.UseCheat(cheat));
                    Wait(() => Show.isUserTurn, "cheat " + cheat + " played");
                    Assert.True(show.IsCheatBlocked(cheat));
                    if (cheat == Points) Assert.Equal(before + 20, UserScore);
                    if (cheat == Kill) Assert.Equal(0, Show.playerScore[Show.killedPlayerIndex]);
                    // The percentage bonus waits for the next skill or petard, which uses it up.
                    Assert.Equal(cheat == Gracefully || cheat == Kill, show.NeedShowPointsBonus(show.userIndex));
                }
                // Together the four cheats took 50 plus 80 silver from the server's state.
                Assert.Equal(silver - 50 - 80, env.Server.State.Silver);

                // The third skill ends the show and opens the win window. The client's running
                // scores must then equal the final scores.
                button.UseSkill();
                Wait(() => show.showTurn == 3 && Show.isUserTurn, "turn 3");
                button.UseSkill();
                Wait(() => Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.WinShowWindow), "the win window opens");
                Assert.Equal(views.runningScores, Show.playerScore);
                Assert.True(show.userWonShow);

                var window = (WinShowWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.WinShowWindow);
                // The reward slot appears some frames after the window opens, so the test waits
                // for it.
                Wait(() => window.rewardGrid.GetComponentInChildren<ShowRewardSlot>() != null, "the reward slot");
                // No ad network has an ad: the one slot, without the doubled reward.
                var slot = window.rewardGrid.GetComponentsInChildren<ShowRewardSlot>(true).Single();
                Assert.Equal("+" + Show.GetSilverReward(false), slot.silverLabel.text);
                // The reward equals the chosen rival's profit. Claiming it adds exactly that to
                // the server's silver, and the player's coin mirrors the server.
                Assert.Equal(Show.targets.Get(0).profit.silver, Show.GetSilverReward(false));
                silver = env.Server.State.Silver;
                slot.OnButtonClick();
                Settle();
                Assert.Equal(silver + Show.GetSilverReward(false), env.Server.State.Silver);
                Assert.Equal(env.Server.State.Silver, Player.coin);

                // Nothing to share on this network: the window closes and leads out of the show, to the show types.
                Wait(() => Singleton<SceneTeleporter>.instance.IsCurrentScene(SceneData.E_Name.ShowTypeSelect)
                    && !Singleton<SceneTeleporter>.instance.loadingInProgress, "back at the show types");
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.WinShowWindow));
                Assert.False(Show.hasActiveShow);
            }
        }

        [Fact]
        public void SpeedUpPlaysTheShowOutForFreeAndTheLoserGetsExperience()
        {
            using (var env = LoggedIn())
            {
                // Both windows are registered before they are needed. Rival 2 is chosen, and
                // silver, gold and experience are saved to show that the speed-up costs nothing.
                RegisterWindow<SpeedUpShowWindow>(BaseWindow.EType.SpeedUpShowWindow);
                RegisterWindow<LoseShowWindow>(BaseWindow.EType.LoseShowWindow);
                var show = StartShow(ShowType.Classic, 2);
                int silver = env.Server.State.Silver, gold = env.Server.State.Gold, exp = Player.exp;

                Show.ShowSpeedUpShowWindow();
                Wait(() => Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.SpeedUpShowWindow), "the speed-up window");
                var speedUp = (SpeedUpShowWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.SpeedUpShowWindow);
                speedUp.SpeedUpShow();
                // The window's "End" state is played after the speed-up so that it closes and the
                // lose window can follow.
                speedUp.animator.Play("End");
                Wait(() => Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.LoseShowWindow), "the lose window");
                Settle();

                Assert.False(show.userWonShow);
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.SpeedUpShowWindow));
                var lose = (LoseShowWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.LoseShowWindow);
                // The lose window's label and the player's experience both grow by Show.expReward.
                Assert.Equal("+" + Show.expReward, lose.ExpRewardLabel.text);
                Assert.Equal(silver, env.Server.State.Silver);
                Assert.Equal(gold, env.Server.State.Gold);
                Assert.Equal(exp + Show.expReward, Player.exp);

                // The window's new-show button: a show of the same type, its rivals asked again, and it can be played.
                lose.StartNewShow();
                // The new show asks for rivals a second time. The wait also requires that no scene
                // load is in progress before choosing.
                Wait(() => env.Server.Game.Received.Count(r => r == "getShowTargets") == 2 && Show.targets.Count == 3
                    && !Singleton<SceneTeleporter>.instance.loadingInProgress, "a new show's rivals");
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.LoseShowWindow));
                Assert.Equal(ShowType.Classic, Show.type);
                Assert.True(Show.GetTSPresenter().ChooseTarget(0));
                Wait(() => Show.GetPresenter().state == TVShowPresenter.EState.Battle && Show.isUserTurn, "the new show's battle");

                // The new show's speed-up window takes a tap again.
                Show.ShowSpeedUpShowWindow();
                Wait(() => Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.SpeedUpShowWindow), "the speed-up window again");
                // The button is enabled again for the second show, not left disabled by the first
                // speed-up.
                Assert.True(((SpeedUpShowWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.SpeedUpShowWindow)).speedUpButton.isEnabled);
            }
        }

        [Fact]
        public void QuizOffersPhrasesAndTheChosenPhraseUsesItsSkill()
        {
            // The energy is set high enough to pay for a quiz, which takes 100500.
            using (var env = LoggedIn(energy: 200000))
            {
                var quiz = (QuizShowPresenter)StartShow(ShowType.Quiz, 1);
                Assert.Equal(200000 - 100500, Player.energy);
                Dictionary<string, int> points = null;
                // The handler keeps the last points dictionary the quiz reports.
                quiz.OnGetPoints += p => points = p;

                // Skill 3 offers three phrases, whose text carries the player's first name from
                // LoggedIn.
                quiz.UseSkill(3);
                Assert.True(quiz.showPhraseBtns);
                Assert.Equal(new[] { "31a", "31b", "31c" }, quiz.GetMessagesIds());
                Assert.Equal("Me answers with style, phrase 31a", quiz.GetMessage("31a"));
                quiz.ChoosePhrase("31a");
                Wait(() => points != null, "the phrases' points");
                Assert.True(points["31a"] > points["31b"]);
                // Choosing 31a scores more than 31b. After the turn the phrase buttons hide and
                // the user's score equals 31a's points.
                Wait(() => !quiz.showPhraseBtns && quiz.showTurn == 2 && Show.isUserTurn, "turn 2");
                Assert.Equal(points["31a"], UserScore);
            }
        }

        [Fact]
        public void ShowRoomListsSetsAndTriesASetOn()
        {
            // Level 3, so set 71, which unlocks at 9, stays locked.
            using (var env = LoggedIn(level: 3))
            {
                // The player wears shoes (+1 beauty); a set's shoes take their place.
                env.Server.State.User["appearance"] = new JsonArray(7103);
                env.Server.State.User["skillsAdd"] = new JsonArray(1, 0, 0);
                Ask(RequestBehaviour.Requests.getCurrentUser);
                // The show room scene holds the cloth shop's presenter, which starts the views.
                ShowRoomViewsController room = null;
                // The handler builds the ShopPresenter when the ShowRoom scene loads. It assigns
                // room inside the handler so the wait below can see the views.
                Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> load = (scene, mode) =>
                {
                    if (scene.name != "ShowRoom") return;
                    var go = new GameObject("ShowRoomScene");
                    go.SetActive(false);
                    var shop = go.AddComponent<ShopPresenter>();
                    shop.shopParams = new ShopPresenter.ShopParams { TabIconsPrefab = Make<UIGrid>("TabIcons") };
                    // Fill's result receives a tab panel template.
                    Fill(shop.tabsLogic = Make<ShopTabsLogic>("Tabs", go.transform)).tabIconsObjectPrefab = Make<TabPanel>("TabPanel");
                    shop.slotsController = Make<ShopSlotContainer>("Slots", go.transform);
                    shop.slotsGrid = Make<OneGridSlotsContainer>("Grid", go.transform);
                    shop.showRoomViews = room = ShowRoom();
                    go.SetActive(true);
                };
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += load;
                try
                {
                    Singleton<SceneTeleporter>.instance.GoByShortcut(SceneData.E_Name.ShowRoom.ToString());
                    Wait(() => room != null && !Singleton<SceneTeleporter>.instance.loadingInProgress, "the show room scene");
                }
                finally { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= load; }
                Settle();
                // The views' presenter is private, so it is read through reflection.
                var presenter = (ShowRoomPresenter)typeof(ShowRoomViewsController).GetField("mPresenter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(room);
                Assert.IsType<ShopPresenter>(presenter.shopPresenter);
                var slots = room.slotsController.GetComponentsInChildren<ShowRoomSlot>(true);
                // Open sets first; the locked one shows its level and can't be opened.
                Assert.Equal(new[] { 70, 71 }, slots.Select(slot => slot.setId));
                Assert.Equal(9, slots[1].GetUnlockLevel());
                Assert.StartsWith("9 ", slots[1].closedView.lockLabel.text);
                slots[1].OnSlotClick();
                Assert.Equal(-1, presenter.activeSetId);
                slots[0].OnSlotClick();
                Assert.Equal(70, presenter.activeSetId);

                var sets = presenter.GetItemsToShow();
                Assert.Equal(new[] { 701, 702 }, sets[70].items.Select(i => i.id).OrderBy(i => i));
                Assert.Equal(-1, sets[70].unlockLevel);
                Assert.Equal(9, sets[71].unlockLevel);
                // Trying set 70 on lists items 701 and 702 and costs 200 silver. The first skill
                // is written as 4 + 3 - 1, where the one taken off is the worn shoes' point that
                // the set's shoes replace.
                var tried = Player.tryedItemsFasade.GetTryedSetData(70);
                Assert.Equal(4 + 3 - 1, tried.tryedSkills[0]);
                Assert.Equal(new[] { 701, 702 }, tried.tryedItemsIds.OrderBy(i => i));
                Assert.Equal(200, tried.tryedCostSilver);

                var dialog = room.GetComponentInChildren<ItemDialog>(true);
                // The item dialog opens for the set's first item and closes at once through
                // ForceClose.
                dialog.Show(Vector3.zero, sets[70].items[0]);
                Assert.True(dialog.IsOpen());
                dialog.ForceClose();
                Assert.False(dialog.IsOpen());
            }
        }
        [Fact]
        public void FriendsOfTheOtherSexCanBeChosenInsteadOfTheOfferedRivals()
        {
            using (var env = LoggedIn())
            {
                // No scene is loaded here. The show starts directly from the friend choice.
                Show.SelectType(ShowType.Classic);
                Wait(() => Show.targets.Count == 3, "rivals offered");
                Show.GetPresenter().RequestFriendTargets();
                Wait(() => Show.targets.friendTargets.Count > 0, "friends offered");
                // The single friend offered has id 3003, and choosing that friend makes them the
                // show's target.
                Assert.Equal(new[] { "3003" }, Show.targets.friendTargets.Select(t => t.playerInfo.id));
                Assert.True(Show.GetTSPresenter().ChooseFriendTarget(0));
                Wait(() => Show.players.Count == 3, "the show starts");
                Assert.Equal("3003", Show.target.id);
            }
        }

        [Fact]
        public void AStartTheServerRefusesLetsThePlayerChooseAgain()
        {
            // Two energy cannot pay for a show. ChooseTarget still returns true and marks a show
            // active before the server refuses it.
            using (var env = LoggedIn(energy: 2))
            {
                Show.SelectType(ShowType.Classic);
                Wait(() => Show.targets.Count == 3, "rivals offered");
                Assert.True(Show.GetTSPresenter().ChooseTarget(0));
                Assert.True(Show.hasActiveShow);
                // The refusal takes the presenter back to target select, clears the active show
                // and leaves the energy at 2.
                Wait(() => Show.GetPresenter().state == TVShowPresenter.EState.TargetSelect, "the choice undone");
                Assert.False(Show.hasActiveShow);
                Assert.Equal(2, Player.energy);
                // The server's energy is raised directly, without fetching the user again. The
                // next start then takes 3 of the 6.
                env.Server.State.User["energy"] = new JsonObject { ["energy"] = 6, ["nextAfter"] = 0 };
                Assert.True(Show.GetTSPresenter().ChooseTarget(1));
                Wait(() => Show.players.Count == 3, "the show starts");
                Assert.Equal(3, Player.energy);
            }
        }

        [Fact]
        public void APetardPlaysWithThePowerTheServerAnswered()
        {
            // Runs without LoggedIn or the engine: a predicted petard and then the server's answer
            // parsed as an action list.
            var actions = new TVShowActions(new TVShowActionFactory());
            var petard = new TVShowPetardAction();
            petard.StartPrediction("me", 0.5f, 10);
            actions.SetPredictedAction(petard);
            actions.ParseActions(SimpleJSON.JSON.Parse(
                "[{\"request\":{\"actionType\":\"use_petard\",\"id\":\"me\"},\"answer\":{\"petard_power\":0.25,\"score_add\":6,\"canUseAgain\":false}}]"));
            // The parsed action reuses the predicted instance. The answered power, 0.25, replaces
            // the predicted 0.5 along with the score and the reuse flag.
            var played = (TVShowPetardAction)actions.currentAction;
            Assert.Same(petard, played);
            Assert.Equal(0.25f, played.petardPower);
            Assert.Equal(6, played.scoreAdd);
            Assert.False(played.canUseAgain);
        }
    }

    /// <summary>The show scene's animation views: each animation the presenter starts ends a frame later and calls it back as the view does.</summary>
    public class ShowViews : MonoBehaviour
    {
        /// <summary>
        /// Callbacks wait here until later frames, so a presenter never calls itself back from
        /// inside its own event.
        /// </summary>
        readonly Queue<Action> mPending = new Queue<Action>();
        public int[] runningScores;

        void Start()
        {
            // The presenter exists before the scene does, so Start can subscribe to it directly.
            TVShowPresenter show = Singleton<TVShow>.instance.GetPresenter();
            MainShowPresenter p = show.GetMSPresenter();
            TargetSelectPresenter ts = show.GetTSPresenter();
            // Each event queues the call the real view would make when its animation ends, which
            // keeps the presenter's sequence moving.
            p.OnOponentsViewsLoaded += () => Later(ts.OnFinishAnimEnd);
            p.OnShowStartAnimStart += () => Later(p.OnShowStartAnimEndCall);
            p.OnShowStartAnimEnd += () => Later(show.AllStartAnimationsEnd);
            p.OnPlaySkillAnimation += (i, s) => Later(p.OnDialogShowEnd);
            p.OnSkillAnswer += () => Later(p.ShowTargetDialog);
            p.OnShowTargetDialog += () => Later(p.OnTargetDialogShowEnd);
            // Two callbacks take two frames and run in the order they were queued.
            p.OnPoinstChangeAfterSkill += (i, s) => { Later(p.OnPointsAnimationEnd); Later(p.OnPointsAnimFinish); };
            p.OnNewTurn += () => Later(p.NewTurnAnimEnd);
            p.OnCheatPointsBonusReceived += () => Later(p.OnCheatAnimFinish);
            p.OnCheat2PointsGet += (i, s) => { Later(p.OnPointsAnimationEnd); Later(p.OnCheatAnimFinish); };
            p.OnKillPlayer += i => Later(p.OnCheatAnimFinish);
            p.OnPetardPointsChange += s => Later(p.OnCheatAnimFinish);
            // The scores as the client counted them, before the final action puts the server's in their place.
            p.OnActionFinished += () => { if (show.state != TVShowPresenter.EState.ShowFinished) runningScores = (int[])p.playerScore.Clone(); };
        }

        void Later(Action a) { mPending.Enqueue(a); }

        /// <summary>
        /// Runs at most one queued callback each frame.
        /// </summary>
        void Update()
        {
            if (mPending.Count > 0) mPending.Dequeue()();
        }
    }
}
