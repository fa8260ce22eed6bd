using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FlirtCity.City.TranslateRate;
using UnityEngine;
using UnityEngine.SceneManagement;
using winSystem;
using Xunit;
using static Game.Tests.TestEnv;
using Req = RequestBehaviour.Requests;

namespace Game.Tests
{
    /// <summary>
    /// The city: going places, the top panel, level up, the control panel and help buttons,
    /// settings and language, the translation rating, the daily bonus and the inbox. A logged-in player (the real RequestBehaviour
    /// against the GameServer stand-in, seed data/city.json); the city scene's objects are built when
    /// the teleporter loads it, as the engine would, and joined as CitySceneLogic joins them.
    /// </summary>
    [Collection("Engine")]
    public class CityTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every fact, so each test gets its own
        /// environment. Dispose ends it last, after the statics that point into it are cleared.
        /// </summary>
        readonly TestEnv mEnv = new TestEnv(createdPlayer: true);
        /// <summary>
        /// Static because OnCityScene is a static handler on a static event. It is set on each City
        /// load and nulled only in Dispose. After the city is left it still holds the old object,
        /// which is why the places test checks it with == rather than Assert.Null:
        /// UnityEngine.Object's operator reports a destroyed object as null.
        /// </summary>
        static CitySceneLogic sCity;
        static TopPanel sTop;

        /// <summary>
        /// Unhooks before hooking, so the static event holds the handler once and each City load
        /// builds one set of objects, even if an earlier instance was not disposed.
        /// </summary>
        public CityTests()
        {
            Program.RegisterScenes();
            SceneManager.sceneLoaded -= OnCityScene;
            SceneManager.sceneLoaded += OnCityScene;
        }

        /// <summary>
        /// The handler is unhooked first, so no scene loaded during teardown builds a city. The
        /// statics are nulled so that the next test's wait on sCity != null cannot be met by this
        /// test's objects. The environment is disposed last.
        /// </summary>
        public void Dispose()
        {
            SceneManager.sceneLoaded -= OnCityScene;
            wm.Restart();
            Singleton<SceneTeleporter>.instance.Clear();
            sCity = null;
            sTop = null;
            mEnv.Dispose();
        }

        static User user { get { return Singleton<User>.instance; } }
        static WinManager wm { get { return Singleton<WinManager>.instance; } }
        static SceneTeleporter teleporter { get { return Singleton<SceneTeleporter>.instance; } }

        /// <summary>The logged-in player's data, loaded as the start loads it, then the city.</summary>
        void LoginToCity()
        {
            // Closes the windows and empties the scene stack left by earlier steps. This happens
            // before the user is reset and the player's data is requested, so the city is then
            // loaded as at a fresh start.
            wm.Restart();
            teleporter.Clear();
            user.Reset();
            LoadTexts();
            // The network is set up only when none exists, so repeated logins in one run do not
            // set it up again.
            if (Singleton<Social.SNManager>.instance.network == null)
                Singleton<Social.SNManager>.instance.InitNetwork(false);
            // The requests go one at a time, each settled before the next: parameters, bots, then
            // the current user. Tests later re-send getCurrentUser to push changed server state
            // into the game.
            Send(Req.getParameters);
            Send(Req.getBots);
            Send(Req.getCurrentUser);
            // The sceneLoaded handler sets sCity during this load, so the assert checks that the
            // city was built.
            Go("City", SceneData.E_Name.City);
            Assert.NotNull(sCity);
        }

        /// <summary>
        /// The request's second argument is always null here. Settle follows each send, so the
        /// caller's next assertion reads the state after the answer.
        /// </summary>
        static void Send(Req req, params object[] par)
        {
            SingletonBehaviour<RequestBehaviour>.instance.Send(req, null, par);
            Settle();
        }

        /// <summary>
        /// The shortcut and the expected scene are given separately because a shortcut need not
        /// name its scene. For example, "show" lands on ShowTypeSelect, while "Show" lands on Show.
        /// </summary>
        static void Go(string shortcut, SceneData.E_Name scene)
        {
            teleporter.GoByShortcut(shortcut);
            Arrive(scene);
        }

        static void Arrive(SceneData.E_Name scene)
        {
            // Fails with "not in <scene>" if the teleporter has not reached the scene with its
            // loading done within a limit of 20. The extra Step then lets the arrived scene run
            // one more frame before the caller asserts.
            Assert.True(EngineLoop.RunUntil(() => teleporter.curScene.name == scene && !teleporter.loadingInProgress, 20f), "not in " + scene);
            EngineLoop.Step();
        }

        static T Window<T>(BaseWindow.EType type) where T : BaseWindow
        {
            // Waits within a limit of 2 for a window of that type, then casts it. A wrong T throws
            // InvalidCastException rather than failing the assert.
            Assert.True(EngineLoop.RunUntil(() => wm.IsWindowOpened(type), 2f), type + " is not open");
            return (T)wm.GetWindow(type);
        }

        /// <summary>The city scene's contents: its logic with the control panel and buff panel, and the top panel.</summary>
        static void OnCityScene(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            // Other scenes loaded during a test, such as Show, Tops or the loading scene, pass
            // through untouched.
            if (scene.name != "City") return;
            var root = new GameObject("CityScene");
            // The root stays inactive while components are added and their fields set. Their
            // wake-up therefore runs when the root is activated, with the fields already in place.
            root.SetActive(false);
            sCity = Fill(Child(root, "SceneLogic").AddComponent<CitySceneLogic>());
            sCity.energySignForShow.AddComponent<Animation>();
            sCity.signPrefab = Prefab("Sign");
            sTop = TopPanel(root);
            root.SetActive(true);
        }

        /// <summary>The top panel with silver, gold, energy and the stats, and the change animations' prefabs.</summary>
        static TopPanel TopPanel(GameObject root)
        {
            // The manager is an inactive prefab registered under its type's name, with its
            // path-animation and fly-label prefabs set. The fly label's tweener target is (0, 40,
            // 0).
            var manager = Prefab("TopPanelChangeAnimManager").AddComponent<TopPanelChangeAnimManager>();
            manager.pathAnimationPrefab = Fill(Prefab("Path").AddComponent<TopPanelPathAnimation>());
            manager.pathAnimationPrefab.randDiapasones = new PathRandDiapasones();
            manager.flyLabelPrefab = Fill(Prefab("FlyLabel").AddComponent<TopPanelFlyLabel>());
            manager.flyLabelPrefab.posTweener.to = new Vector3(0, 40, 0);
            Resources.Add("TopPanelChangeAnimManager", manager);
            // An active prefab, so its copy wakes (and ends) as the game's singleton.
            manager.gameObject.SetActive(true);

            // Both tables are TopPanelTable, but only the top-left one holds the silver, gold,
            // energy and stats components, so Shown<T> finds each of them under sTop.
            var panel = Child(root, "TopPanel");
            var table = Child(panel, "Table").AddComponent<TopPanelTable>();
            Fill(Child(table.gameObject, "Silver").AddComponent<TopPanelSilverComponent>());
            Fill(Child(table.gameObject, "Gold").AddComponent<TopPanelGoldComponent>());
            Fill(Child(table.gameObject, "Energy").AddComponent<TopPanelEnergyComponent>());
            Fill(Child(table.gameObject, "Stats").AddComponent<AllStatsComponent>());
            // TopPanel is added after its children and tables exist. Its fields are set while the
            // root is still inactive.
            var top = panel.AddComponent<TopPanel>();
            top.topLeftTable = table;
            top.narrowTable = Child(panel, "Narrow").AddComponent<TopPanelTable>();
            top.animationParent = Child(panel, "Animations");
            top.eventCamera = Child(panel, "Camera").AddComponent<UICamera>();
            return top;
        }

        static string Shown<T>() where T : TopPanelOneValueComponent
        {
            // Returns the text the panel shows for that value. After login this is "1000" for
            // silver, and "10/10" for energy, shown as current over max.
            return sTop.GetComponentInChildren<T>().valueLabel.text;
        }

        /// <summary>The music starts with the city, switches to the show's playlist and back, and stops when switched off.</summary>
        [Fact]
        public void MusicFollowsThePlaceAndStopsWhenSwitchedOff()
        {
            // The clips are registered under Music/main0 and Music/show0 before login, so both
            // playlists can find them.
            AudioClip main = new AudioClip { name = "main0" }, show = new AudioClip { name = "show0" };
            Resources.Add("Music/main0", main);
            Resources.Add("Music/show0", show);
            MusicManager music = ResourceSingletonBehaviour<SoundsSystem.AudioSystem>.instance.musicManager;
            LoginToCity();
            Settings.musicEnabled = true;
            // True when the list is playing its expected first clip: main0 for the main playlist,
            // show0 for any other list.
            Func<PlayList, bool> playing = list => list.IsPlaying && list.clips[0] == (list == music.mainPlaylist ? main : show);
            Assert.True(playing(music.mainPlaylist));
            Go("Show", SceneData.E_Name.Show);
            // Going to the show pauses the main list rather than stopping it. That is why the way
            // back checks that main is no longer paused and that show is.
            Assert.True(playing(music.showPlaylist) && music.mainPlaylist.IsPaused);
            teleporter.TryDismissActiveScene();
            Arrive(SceneData.E_Name.City);
            Assert.True(playing(music.mainPlaylist) && !music.mainPlaylist.IsPaused && music.showPlaylist.IsPaused);
            // Switching music off must stop play, not only pause it, so IsPlaying is checked.
            Settings.musicEnabled = false;
            Assert.False(music.mainPlaylist.IsPlaying);
        }

        [Fact]
        public void CityGoesToEachPlaceThroughTheLoadingSceneAndBack()
        {
            LoginToCity();
            Assert.True(sCity.mainPartFinished);
            // Each entry holds the shortcut, the scene it must reach, and the name the loading car
            // must show for it.
            var places = new[]
            {
                Tuple.Create("show", SceneData.E_Name.ShowTypeSelect, "Телестудия"),
                Tuple.Create("home", SceneData.E_Name.House, "Дом"),
                Tuple.Create("topUsers", SceneData.E_Name.Tops, "Рейтинг"),
                Tuple.Create("work", SceneData.E_Name.OfficeScene, "Офис"),
                Tuple.Create("improveSkill", SceneData.E_Name.TrainingRoom, "Тренировочный зал"),
                Tuple.Create("ChooseShop", SceneData.E_Name.ChooseShop, "Магазины"),
                Tuple.Create("appearance", SceneData.E_Name.BeautyShop, "Салон красоты"),
                Tuple.Create("BuffShop/gold", SceneData.E_Name.BuffShop, "Банк"),
                Tuple.Create("shop/top", SceneData.E_Name.ClothShop, "Магазин одежды"),
            };
            LoadingCarRoot car = ResourceSingletonBehaviour<LoadingCarRoot>.instance;
            foreach (var place in places)
            {
                // Counts SceneLoader starts for this place only. The handler is removed after
                // arrival, so every place must start exactly one load.
                int loads = 0;
                Action started = () => loads++;
                SceneLoader.OnSceneLoaderStarted += started;
                teleporter.GoByShortcut(place.Item1);
                // Right after the request, before any frame runs, the load is under way and the
                // loading car is active.
                Assert.True(teleporter.loadingInProgress);
                Assert.True(car.gameObject.activeSelf);
                Arrive(place.Item2);
                SceneLoader.OnSceneLoaderStarted -= started;
                Assert.Equal(1, loads);
                Assert.True(sCity == null);
                // After arrival the car still holds the place's name, even though it is hidden and
                // no SceneLoader object remains.
                Assert.Equal(place.Item3, car.sceneNameLabel.text);
                Assert.False(car.gameObject.activeSelf);
                Assert.Null(UnityEngine.Object.FindObjectOfType<SceneLoader>());

                // Back returns to the city, which the handler rebuilds. sCity is then a new object
                // whose main part must finish again.
                teleporter.TryDismissActiveScene();
                Arrive(SceneData.E_Name.City);
                Assert.NotNull(sCity);
                Assert.True(sCity.mainPartFinished);
            }
            // The city is the bottom of the stack: back asks nothing to load.
            teleporter.TryDismissActiveScene();
            Assert.False(teleporter.loadingInProgress);
        }

        [Fact]
        public void TopPanelShowsThePlayersValuesAndFollowsTheServersAnswers()
        {
            LoginToCity();
            // The seed player's values: silver 1000, gold 20, energy 10 of 10, and 5 for each
            // stat.
            Assert.Equal("1000", Shown<TopPanelSilverComponent>());
            Assert.Equal("20", Shown<TopPanelGoldComponent>());
            Assert.Equal("10/10", Shown<TopPanelEnergyComponent>());
            AllStatsComponent stats = sTop.GetComponentInChildren<AllStatsComponent>();
            // The K, i and c labels, in that order.
            Assert.Equal(new[] { "5", "5", "5" }, new[] { stats.KValue.text, stats.iValue.text, stats.cValue.text });
            // The stats unfold and fold; a window opened over the panel folds them.
            stats.ShowHideKIS(null);
            Assert.True(stats.gridKIS.activeSelf);
            WinHelper.ShowInfoMessageWithAction("ET_OK", "ET_OK", null);
            Assert.False(stats.gridKIS.activeSelf);
            // Closes the dialog, so later window waits start with nothing open.
            Window<ModalDialog>(BaseWindow.EType.ModalDialog).Close();

            // The server's new values show nothing until getCurrentUser is answered. Then the
            // panel follows them.
            mEnv.Server.State.Silver = 1234;
            mEnv.Server.State.Gold = 3;
            // The skills [5, 8, 5] map onto K, i and c in order, so only i changes, to "8".
            mEnv.Server.State.User["skills"] = new System.Text.Json.Nodes.JsonArray(5, 8, 5);
            Send(Req.getCurrentUser);
            Assert.Equal("1234", Shown<TopPanelSilverComponent>());
            Assert.Equal("3", Shown<TopPanelGoldComponent>());
            Assert.Equal("8", stats.iValue.text);

            // A spend flies its label from where it was made; the counters keep the real value.
            bool done = false;
            // Silver −34 and gold −5 each get a fly label. The texts are compared sorted because
            // the order the labels are made in is not asserted.
            TopPanelChangeAnimHelper.AnimMoney(Vector3.zero, -34, -5, () => done = true);
            TopPanelFlyLabel[] labels = sTop.animationParent.GetComponentsInChildren<TopPanelFlyLabel>(true);
            Assert.Equal(new[] { "-34", "-5" }, labels.Select(l => l.label.text).OrderBy(t => t));
            // Waits within a limit of 10 for the callback and for no active fly label to remain.
            Assert.True(EngineLoop.RunUntil(() => done && !sTop.animationParent.GetComponentsInChildren<TopPanelFlyLabel>().Any(), 10f));
            // The counter still shows 1234: the animation did not change the value.
            Assert.Equal("1234", Shown<TopPanelSilverComponent>());
        }

        [Fact]
        public void LevelUpShowsTheLevelsWindowAndItsRewardsFlyIntoTheTopPanel()
        {
            // The prefab is registered before login, so the window manager can load it when the
            // level is announced.
            LevelUpWindowPrefab();
            LoginToCity();
            // 120 experience gives level 2, as the next assertions show.
            mEnv.Server.State.User["exp"] = 120;
            Send(Req.getCurrentUser);

            var window = Window<LevelUpWindow>(BaseWindow.EType.LevelUp);
            Assert.Equal(2, user.playerData.level);
            Assert.Equal("2", window.levelLabel.text);
            Assert.Equal(new[] { UserResource.EType.Silver, UserResource.EType.Gold, UserResource.EType.MaxEnergy }, window.info.rewards.Select(r => r.type));
            Assert.Equal(3, window.rewardPanel.grid.GetComponentsInChildren<QuestRewardSlot>().Length);
            // Silver still shows 1000, because the rewards are not taken until OK.
            Assert.Equal("1000", Shown<TopPanelSilverComponent>());

            // OK starts the path animations at once. The server adds the rewards once settled:
            // 1000 + 150 silver, 20 + 2 gold, and max energy from 10 to 11.
            window.OnOkClick();
            Assert.NotEmpty(sTop.animationParent.GetComponentsInChildren<TopPanelPathAnimation>());
            Settle();
            Assert.Equal(1150, mEnv.Server.State.Silver);
            Assert.Equal(22, mEnv.Server.State.Gold);
            Assert.Equal(11, (int)mEnv.Server.State.User["maxEnergy"]);
            // Both the path animations and the fly labels must finish before the panel is checked
            // for 1150 and 22.
            Assert.True(EngineLoop.RunUntil(() => !sTop.animationParent.GetComponentsInChildren<TopPanelPathAnimation>().Any()
                && !sTop.animationParent.GetComponentsInChildren<TopPanelFlyLabel>().Any(), 10f));
            Assert.Equal("1150", Shown<TopPanelSilverComponent>());
            Assert.Equal("22", Shown<TopPanelGoldComponent>());
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.LevelUp));

            // The next answers announce no level again.
            Send(Req.getCurrentUser);
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.LevelUp));
        }

        [Fact]
        public void ControlPanelOpensAndClosesAndHelpButtonsShowTheWishOrHelp()
        {
            LoginToCity();
            CityControllPanel panel = sCity.cityControllPanel;
            // The panel starts hidden. Each TogglePanel flips isPanelHidden and the content's
            // active state together.
            Assert.True(panel.isPanelHidden);
            Assert.False(panel.panelContent.activeSelf);
            panel.TogglePanel();
            Assert.False(panel.isPanelHidden);
            Assert.True(panel.panelContent.activeSelf);
            panel.TogglePanel();
            Assert.True(panel.isPanelHidden);
            Assert.False(panel.panelContent.activeSelf);

            // A friend's wish buttons: the wished one (2) is flagged and the only one that helps.
            Singleton<Inbox>.instance.friendsHelp.Clear();
            // friendsHelp was cleared just above, so GetHelpSkill reports −1 for this friend until
            // a click records help.
            Player friend = user.mainBotFriend;
            Assert.Equal(2, friend.wish);
            var root = Child(sCity.gameObject, "HelpButtons");
            var controller = Fill(root.AddComponent<HelpButtonsController>());
            // Three buttons, Wish1 to Wish3. Array index 1 holds wish 2, which is the friend's
            // wish.
            controller.buttons = Enumerable.Range(1, 3).Select(i => (BaseHelpButton)Fill(Child(root, "Wish" + i).AddComponent<HelpButton>())).ToArray();
            var popup = Fill(Prefab("Popup").AddComponent<FriendHelpInfoPopup>());
            // Popups come from the inactive popup prefab and are parented under Hints.
            controller.Init(new ParentPrefabPool<FriendHelpInfoPopup>(Child(root, "Hints"), popup, true, true));
            controller.ShowButtons(friend);
            HelpButton[] buttons = controller.buttons.Cast<HelpButton>().ToArray();
            // Only the wished button shows its flag. Its icon is the intelligence resource's icon.
            Assert.Equal(new[] { false, true, false }, buttons.Select(b => b.wantFlag.activeSelf));
            Assert.Equal(UserResource.GetResourceIcon(UserResource.EType.Intelligence), buttons[1].icon.spriteName);

            // A wish the friend has not made is greyed and takes no click.
            Assert.Equal(buttons[1].background.color, Color.white);
            // The unwished button is not white, and a click on it records nothing.
            Assert.NotEqual(buttons[0].background.color, Color.white);
            buttons[0].SendMessage("OnClick");
            Assert.Equal(-1, Singleton<Inbox>.instance.friendsHelp.GetHelpSkill(friend.systemId));

            // The wish is helped: the gift flies to the friend (the click clip's events), then it shows helped.
            buttons[1].SendMessage("OnClick");
            // The click records wish 2 as helped and hides the wish flag.
            Assert.Equal(2, Singleton<Inbox>.instance.friendsHelp.GetHelpSkill(friend.systemId));
            Assert.False(buttons[1].wantFlag.activeSelf);
            // LaunchFlyAnim and EndHelpAnim are sent by name, as the click clip's events would
            // send them. The friend's bot is moved first, so the flight has a target away from the
            // start.
            Vector3 start = buttons[1].itemToAnim.transform.position;
            controller.friendBotTransform.position = new Vector3(3, 2, 0);
            buttons[1].SendMessage("LaunchFlyAnim");
            // A condition that is never true just runs the engine for the limit of 1, so the gift
            // moves.
            EngineLoop.RunUntil(() => false, 1f);
            Assert.NotEqual(start, buttons[1].itemToAnim.transform.position);
            buttons[1].SendMessage("EndHelpAnim");
            Assert.True(buttons[1].checkSprite.activeSelf);
            // After the end event the check mark shows and the wish flag is back on. The unhelped
            // button gets no check.
            Assert.True(buttons[1].wantFlag.activeSelf);
            Assert.False(buttons[0].checkSprite.activeSelf);
            // Helped today: the wish is not helped again.
            buttons[1].SendMessage("OnClick");
            // A second click changes nothing: the help recorded stays 2.
            Assert.Equal(2, Singleton<Inbox>.instance.friendsHelp.GetHelpSkill(friend.systemId));
        }

        [Fact]
        public void TranslationRatingOpensAtLevelThreeAndReportsTheVote()
        {
            LevelUpWindowPrefab();
            var rating = Fill(Prefab("TranslateRate").AddComponent<TranslateRateWindow>());
            // The rating window's only bad-answer object is SorryText, which is checked after a
            // bad vote.
            rating.badAnswerObjects = new[] { Child(rating.gameObject, "SorryText") };
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.TranslateRate, rating);
            LoginToCity();
            // 250 experience reaches level 3, passing through level 2.
            mEnv.Server.State.User["exp"] = 250;
            Send(Req.getCurrentUser);

            // Level 2 then 3: the level windows come first; the rating is asked for at level 3 only.
            Assert.Equal(3, user.playerData.level);
            // One level window per level, in order. Each is closed with OK and settled before the
            // next, and the rating window must not open before both are done.
            foreach (int level in new[] { 2, 3 })
            {
                Assert.False(wm.IsWindowOpened(BaseWindow.EType.TranslateRate));
                var levelWindow = Window<LevelUpWindow>(BaseWindow.EType.LevelUp);
                Assert.Equal(level, levelWindow.info.level);
                // Only the rewards present and not zero, silver, gold, tickets, max energy in that order.
                Assert.Equal(level == 2 ? new[] { UserResource.EType.Silver, UserResource.EType.Gold, UserResource.EType.MaxEnergy }
                    : new[] { UserResource.EType.Silver, UserResource.EType.Gold, UserResource.EType.Tickets }, levelWindow.info.rewards.Select(r => r.type));
                levelWindow.OnOkClick();
                Settle();
            }
            var window = Window<TranslateRateWindow>(BaseWindow.EType.TranslateRate);
            Assert.True(window.voteSection.activeSelf);
            Assert.False(window.thnxSection.activeSelf);
            // A bad vote swaps the vote section for thanks and shows the sorry text. After
            // settling, exactly one trackEvent has reached the server.
            window.OnClickVoteBad();
            Assert.False(window.voteSection.activeSelf);
            Assert.True(window.thnxSection.activeSelf);
            Assert.True(window.badAnswerObjects[0].activeSelf);
            Settle();
            Assert.Single(mEnv.Server.Game.Received.Where(r => r == "trackEvent"));

            // Closing after the vote (through the support button) reports nothing more.
            window.OnClickSupportButton();
            Settle();
            // Still one trackEvent: closing through support after the vote reports nothing.
            Assert.Single(mEnv.Server.Game.Received.Where(r => r == "trackEvent"));
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.TranslateRate));
        }

        [Fact]
        public void PlacesLockedForTheLevelOpenWhenItIsReached()
        {
            LoginToCity();
            Go("ChooseShop", SceneData.E_Name.ChooseShop);
            // The street's logic is built by hand, one door per entry of Settings.shopsOpenLevels.
            // Door i gets the collider object "Door" + i, the drag target "Drag" + i and that
            // entry's unlock level.
            var street = new GameObject("ChooseShop").AddComponent<ChooseShopSceneLogic>();
            street.Doors = Settings.shopsOpenLevels.Select((level, i) => new ChooseShopSceneLogic.Door
            {
                dragCameraObj = new GameObject("Drag" + i).transform,
                doorCollider = new GameObject("Door" + i).AddComponent<BoxCollider>(),
                unlockLevel = level
            }).ToArray();

            // Level 1: the first shop and the house decoration are open.
            Assert.Equal("Door0", street.GetLastOpenedDoor(true).name);
            // GetLastOpenedDoor(true) gives the door's collider and false gives its drag target,
            // as the names show.
            Assert.Equal("Drag0", street.GetLastOpenedDoor(false).name);
            Assert.False(user.IsShopOpened(1));
            Assert.True(user.playerData.playerHouse.isShopAvailable);

            // Experience for level 3 (250) opens the second shop.
            mEnv.Server.State.User["exp"] = 260;
            Send(Req.getCurrentUser);
            Assert.Equal(3, user.playerData.level);
            Assert.Equal("Door1", street.GetLastOpenedDoor(true).name);
            Assert.True(user.IsShopOpened(1));
            // Shop 1 opens at level 3, but shop 2 stays locked.
            Assert.False(user.IsShopOpened(2));
        }

        [Fact]
        public void CityShowsOneReadySignWhileACraftIsFinished()
        {
            // Craft 5020 finished 5 before the server's Now, and this is in place before login so
            // the user's data holds a completed craft.
            mEnv.Server.State.Data["crafts"] = new System.Text.Json.Nodes.JsonObject { ["5020"] = GameServer.PlayerState.Now - 5 };
            Send(Req.getShop);
            LoginToCity();
            Assert.True(user.craft.hasCompletedCraft);
            // Five frames for the city to show its signs.
            for (int i = 0; i < 5; i++) EngineLoop.Step();
            Assert.True(sCity.craftReadySign.activeSelf);
            // A single ready sign, and the work sign stays hidden.
            Assert.Equal(1, sCity.craftReadySign.transform.childCount);
            Assert.False(sCity.workFinishedSign.activeSelf);

            // With no crafts on the server, the next answer hides the sign and removes its child.
            mEnv.Server.State.Data["crafts"] = new System.Text.Json.Nodes.JsonObject();
            Send(Req.getCurrentUser);
            EngineLoop.Step();
            Assert.False(sCity.craftReadySign.activeSelf);
            Assert.Equal(0, sCity.craftReadySign.transform.childCount);
        }

        [Fact]
        public void BackClosesAWindowFirstAndTheSameOrAnUnknownPlaceLoadsNothing()
        {
            LoginToCity();
            Go("topUsers", SceneData.E_Name.Tops);
            WinHelper.ShowInfoMessageWithAction("ET_OK", "ET_OK", null);
            Window<ModalDialog>(BaseWindow.EType.ModalDialog);
            // With a window open, back closes the window and loads nothing, and the scene stays
            // Tops.
            teleporter.TryDismissActiveScene();
            Assert.False(teleporter.loadingInProgress);
            Assert.True(EngineLoop.RunUntil(() => !wm.isAnyWindowOpened, 2f));
            Assert.True(teleporter.IsCurrentScene(SceneData.E_Name.Tops));

            // The current place again, or a name that is no place: nothing loads.
            int loads = 0;
            // Counts loads started by the two requests below. Neither may start one.
            Action started = () => loads++;
            SceneLoader.OnSceneLoaderStarted += started;
            teleporter.GoByShortcut("topUsers");
            teleporter.GoByShortcut("Nowhere");
            // Runs the engine for the limit of 1 so that any load would have begun.
            EngineLoop.RunUntil(() => false, 1f);
            SceneLoader.OnSceneLoaderStarted -= started;
            Assert.Equal(0, loads);
            Assert.True(teleporter.IsCurrentScene(SceneData.E_Name.Tops));

            // Going to a place already in the stack returns to it: back from the city then goes nowhere.
            Go("City", SceneData.E_Name.City);
            // Going to the city, already in the stack, returned to it, so back has nothing to
            // load.
            teleporter.TryDismissActiveScene();
            Assert.False(teleporter.loadingInProgress);
        }

        /// <summary>A returning anonymous player (level 3) runs the start, as after a restart, into the city.</summary>
        void StartToCity()
        {
            // Level 3 on the server. PlayerPrefs hold the hermit flag and the anonymous token, so
            // the restarted start takes the returning anonymous path.
            mEnv.Server.State.User["level"] = 3;
            PlayerPrefs.SetInt("isHermit", 1);
            PlayerPrefs.SetString("anonymousToken", "anon-returning");
            wm.Restart();
            GameModel.RestartGame();
            // The parameterless Arrive, which also waits for sCity and closes the news.
            Arrive();
        }

        /// <summary>The start ends in the city, which shows the server's news first: closed.</summary>
        void Arrive()
        {
            // The limit of 30 covers the whole start sequence, not just one scene load.
            Assert.True(EngineLoop.RunUntil(() => sCity != null && teleporter.IsCurrentScene(SceneData.E_Name.City) && !teleporter.loadingInProgress, 30f), "not in the city");
            // Each pass closes the active window, so windows opened one after another from the
            // queue are closed too. It ends when none is open or queued.
            Assert.True(EngineLoop.RunUntil(() => { BaseWindow w = wm.GetActiveWindow(); if (w != null) w.Close(); return !wm.isAnyWindowOpened && wm.QueuedWindowsCount == 0; }, 5f));
        }

        [Fact]
        public void SettingsKeepTheSwitchesChangeTheLanguageAndLogOut()
        {
            var settings = Fill(Prefab("SettingsWindow").AddComponent<SettingsWindow>());
            // Both window prefabs are registered before the start, since the restart below reopens
            // the settings from the same resources.
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.SettingsWindow, settings);
            var locales = Fill(Prefab("SwitchLocaleWindow").AddComponent<SwitchLocaleWindow>());
            locales.buttonPrefab = Fill(Prefab("LocaleButton").AddComponent<SwitchLocaleButton>());
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.SwitchLocaleWindow, locales);
            StartToCity();
            // Registered after StartToCity, before the settings window is opened.
            Resources.Add(Social.SNSettings.instance.GetSocialResourcePath("SocialGroupButtons"), Fill(Prefab("Groups").AddComponent<SocialGroupButtonsVK>()).gameObject);
            Assert.Equal("ru", Singleton<FCLocalization>.instance.loadedLocale);

            WinHelper.ShowSettingsWindow();
            var window = Window<SettingsWindow>(BaseWindow.EType.SettingsWindow);
            // Sound is on, so its disabled marker is hidden.
            Assert.False(window.soundDisablePart.activeSelf);
            // "Our group" tells the server the address followed; the server keeps it and nothing is logged as an exception.
            var exceptions = new List<string>();
            // Collects only messages logged as exceptions while the group button runs.
            Application.LogCallback onLog = (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            Application.logMessageReceived += onLog;
            ((SocialGroupButtonsVK)window.groupButtonsScript).OnOurGroupClick();
            Settle();
            Application.logMessageReceived -= onLog;
            Assert.Empty(exceptions);
            // The server stores the group's address as the first followed URL.
            Assert.Equal(VKGroups.GetGroupURL("100919132"), (string)mEnv.Server.State.Data["followedUrls"][0]);
            window.SwitchSound();
            window.SwitchMusic();
            // Both switches go off together with their markers and the static settings.
            Assert.True(window.soundDisablePart.activeSelf && window.musicDisablePart.activeSelf);
            Assert.False(Settings.soundsEnabled || Settings.musicEnabled);
            // The switches are kept with the player's settings on the server.
            Assert.True(EngineLoop.RunUntil(() => mEnv.Server.State.User["settings"]?["bSoundsEnabled"] != null, 5f));

            window.OpenSwitchLocaleWindow();
            var list = Window<SwitchLocaleWindow>(BaseWindow.EType.SwitchLocaleWindow);
            SwitchLocaleButton[] buttons = list.grid.GetComponentsInChildren<SwitchLocaleButton>();
            // Two languages, with Russian, the current one, checked.
            Assert.Equal(new[] { "Русский", "English" }, buttons.Select(b => b.languageName.text));
            Assert.Equal(new[] { true, false }, buttons.Select(b => b.checkIcon.activeSelf));
            buttons[0].OnButtonClick();
            // Choosing the current language asks nothing.
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.ModalDialog));
            buttons[1].OnButtonClick();
            // Another language asks to restart first, and button1 confirms.
            var ask = Window<ModalDialog>(BaseWindow.EType.ModalDialog);
            Assert.Equal("Сменить язык? Игра перезапустится", ask.textLabel.text);
            ask.button1.OnClick();

            // The server is told, the game restarts, and the start loads the new language's texts.
            Assert.True(EngineLoop.RunUntil(() => Singleton<FCLocalization>.instance.loadedLocale == "en", 10f));
            // The language change restarts the game, so the city is waited for and its news closed
            // again.
            Arrive();
            Assert.Equal("en", (string)mEnv.Server.State.User["language"]);
            Assert.Equal("Log in with the social network: your progress is kept and your friends are near", Singleton<FCLocalization>.instance.GetStr("ET_SOCIAL_FS_ASK_FOR_LOGIN"));
            // The switches survive the restart, and the reopened window shows sound as off.
            Assert.False(Settings.soundsEnabled || Settings.musicEnabled);

            WinHelper.ShowSettingsWindow();
            window = Window<SettingsWindow>(BaseWindow.EType.SettingsWindow);
            Assert.True(window.soundDisablePart.activeSelf);
            window.LogOut();
            StartSceneBehavior start = null;
            // LogOut ends in the GameStart scene with its StartSceneBehavior.
            Assert.True(EngineLoop.RunUntil(() => (start = UnityEngine.Object.FindObjectOfType<StartSceneBehavior>()) != null, 10f));
            Assert.Equal("GameStart", SceneManager.GetActiveScene().name);
        }

        /// <summary>The daily bonus window's prefab: a slot for each of the row's six days, the last one gold.</summary>
        static DailyBonusWindow DailyBonusWindowPrefab()
        {
            var window = Fill(Prefab("DailyBonus").AddComponent<DailyBonusWindow>());
            // Six slots, Day0 to Day5. Only Day5 is gold.
            window.slots = Enumerable.Range(0, 6).Select(i =>
            {
                var slot = Fill(Child(window.gameObject, "Day" + i).AddComponent<DailyBonusSlot>());
                slot.gameObject.AddComponent<Animation>();
                slot.gold = i == 5;
                return slot;
            }).ToArray();
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.DailyBonus, window);
            return window;
        }

        [Fact]
        public void TheCityShowsTheDailyBonusWhichIsTakenOnceAndTheNextDaysOnTheNextDay()
        {
            DailyBonusWindowPrefab();
            // The DailyBonus singleton is reset before login, so the bonus is offered in the city.
            Singleton<DailyBonus>.instance.Reset();
            LoginToCity();
            var window = Window<DailyBonusWindow>(BaseWindow.EType.DailyBonus);
            // Tickets rise by 5 per day: +5 on the first day up to +30 on the sixth.
            Assert.Equal(new[] { "+5", "+10", "+15", "+20", "+25", "+30" }, window.slots.Select(s => s.ticketsLabel.text));
            // The first day is lit and its background differs from the next day's.
            Assert.True(window.slots[0].sunLight.activeSelf);
            Assert.False(window.slots[1].backSprite.color == window.slots[0].backSprite.color);

            // Two clicks send one request: exactly one receiveDailyBonus reaches the server.
            window.OnTakeClick();
            window.OnTakeClick();
            Settle();
            Assert.Single(mEnv.Server.Game.Received, "receiveDailyBonus");
            // The first day's 5 tickets, with a "+5" fly label.
            Assert.Equal(5, user.tickets);
            Assert.Equal("+5", sTop.animationParent.GetComponentInChildren<TopPanelFlyLabel>(true).label.text);
            Assert.True(EngineLoop.RunUntil(() => !wm.IsWindowOpened(BaseWindow.EType.DailyBonus), 2f));

            // The next day (the server's last take moved back a day) the city shows the second day's bonus.
            var daily = mEnv.Server.State.Data["dailyBonus"];
            // Moving the server's last take back one day makes the next answer count as a new day.
            daily["takenDay"] = (long)daily["takenDay"] - 1;
            Send(Req.getCurrentUser);
            window = Window<DailyBonusWindow>(BaseWindow.EType.DailyBonus);
            Assert.True(window.slots[0].doneCheck.activeSelf);
            window.OnTakeClick();
            Settle();
            // 5 from the first day plus 10 from the second gives 15.
            Assert.Equal(15, user.tickets);
        }

        [Fact]
        public void TheControlPanelsInboxButtonCountsTheMessagesAndListsThem()
        {
            var inbox = Prefab("Inbox").AddComponent<InboxWindow>();
            // Each message slot carries a UILabel, which the list is read through.
            inbox.slotPrefab = Prefab("Message");
            Child(inbox.slotPrefab, "Label").AddComponent<UILabel>();
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.Inbox, Fill(inbox));
            LoginToCity();
            // The button is added under the panel's content after login. Opening the panel and one
            // frame make it show the count.
            var button = Fill(Child(sCity.cityControllPanel.panelContent, "Inbox").AddComponent<InboxControlPanelButton>());
            sCity.cityControllPanel.OpenPanel();
            EngineLoop.Step();
            Assert.True(button.ammountSection.activeSelf);
            Assert.Equal("1", button.ammountLabel.text);

            button.SendMessage("OnClick");
            var window = Window<InboxWindow>(BaseWindow.EType.Inbox);
            // Labels are read including inactive ones. The single message comes from the seed
            // data.
            Assert.Equal(new[] { "Olga: see you at the show tonight!" }, window.slotsContainer.GetComponentsInChildren<UILabel>(true).Select(l => l.text));
        }

        /// <summary>The level-up window's prefab, which the WinManager loads by its type's name.</summary>
        static void LevelUpWindowPrefab()
        {
            // Also sets the reward panel's slot prefab, which the reward rows are made from.
            var window = Fill(Prefab("LevelUp").AddComponent<LevelUpWindow>());
            window.rewardPanel.slotPrefab = Fill(Prefab("RewardSlot").AddComponent<QuestRewardSlot>());
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.LevelUp, window);
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // With worldPositionStays false the child keeps its new local pose: zero position,
            // identity rotation and unit scale under the parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// Inactive, so the prefab's components do not wake until copies are made. Kept across
        /// loads so the scene changes in a test do not remove it.
        /// </summary>
        static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(go);
            return go;
        }

    }
}
