/*
 * Runs the game's social features end to end: friends, help, win photos, ads, analytics, local
 * notifications, video recording, rating and support. Each test logs a player in through LoggedIn,
 * drives real components, and then checks what the test server recorded in its state. Scene
 * objects come from Make, which walks a component's public fields by reflection and fills each
 * unset object reference with a new child, so UI scripts run without scenes or prefabs. Requests
 * go out through Send, which batches them on RequestBehaviour and then calls Settle so the answers
 * are applied before any assert. Engine time moves only through EngineLoop.RunUntil or Step, and
 * the shared "Engine" collection keeps xUnit from running these tests in parallel over the same
 * singletons.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using winSystem;
using Xunit;
using static Game.Tests.TestEnv;
using Rq = RequestBehaviour.Requests;
using St = FriendSlot.SData.EState;

namespace Game.Tests
{
    /// <summary>Friends, photos, ads, statistics, notifications, video recording, support: the real
    /// RequestBehaviour against the GameServer stand-in (data/social.json), VK through the plug-in's mock.</summary>
    [Collection("Engine")]
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes the class instance once per test, so the shared WinManager is restarted
        /// after every test.
        /// </summary>
        public void Dispose()
        {
            Singleton<WinManager>.instance.Restart();
        }

        /// <summary>
        /// These read the live singletons on every use rather than storing them, so an instance
        /// that the engine reset replaced is picked up.
        /// </summary>
        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }
        static User Player { get { return Singleton<User>.instance; } }
        static Social.ISocialNetwork Network { get { return Singleton<Social.SNManager>.instance.network; } }

        static RequestFormat Req(Rq r, params object[] par)
        {
            // A call with no arguments passes null rather than an empty array. For example,
            // Req(Rq.getShop) gives no parameter list, while Req(Rq.workStart, 2) gives {2}.
            return new RequestFormat(r, par.Length == 0 ? null : par);
        }

        static void Send(params RequestFormat[] requests)
        {
            // All requests go out in one batch with no callback. Settle then lets the answers be
            // processed before the caller asserts on player or server state.
            Requests.SendSeveral(null, requests);
            Settle();
        }

        // A singleton left by an earlier test holds objects EngineLoop.Reset destroyed: start from none.
        static void Fresh(Type singleton)
        {
            // Clears the private static sInstance by reflection so the next read of instance
            // builds a new object. The field lives on each constructed generic type, which is why
            // callers pass closed types such as typeof(Singleton<User>). A type without this field
            // makes GetField return null, and SetValue then throws.
            singleton.GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static TestEnv LoggedIn(Action fresh = null)
        {
            // The optional callback runs after the environment is built but before the restart,
            // the user reset and getCurrentUser. Singletons it clears are therefore rebuilt by the
            // login that follows.
            var env = new TestEnv(createdPlayer: true);
            if (fresh != null) fresh();
            Singleton<WinManager>.instance.Restart();
            Player.Reset();
            LoadTexts();
            Send(Req(Rq.getCurrentUser));
            return env;
        }

        /// <summary>VK logged in through the mock (the player types a known token), its friends loaded and
        /// the ones who play asked from the game server as GameModel.OnGameStarted does.</summary>
        static void VkLoggedIn(TestEnv env)
        {
            // This player's friends on the network are the ones who play (seed social.playingFriends).
            var social = env.Server.State.Data["social"];
            // DeepClone is needed because a JsonNode can have only one parent. Assigning the
            // seeded node itself would throw.
            social["friends"] = social["playingFriends"].DeepClone();
            // The SDK singleton is cleared so the plug-in's mock starts from an empty state before
            // the network is reset and initialised again.
            Fresh(typeof(UnityVKPluginNS.VKSdk));
            Singleton<Social.SNManager>.instance.Reset();
            Singleton<Social.SNManager>.instance.InitNetwork(true);
            // Waits up to two seconds of engine time. If initialisation never finishes,
            // Assert.True fails the test.
            Assert.True(EngineLoop.RunUntil(() => Singleton<Social.SNManager>.instance.isNetworkInited, 2f));
            string token = null;
            // The callback stores the token. The mock's login form reads GUILayout input, so
            // typing the token and the user id "1001" and then pressing "login" completes the
            // login.
            Network.Login(t => token = t);
            GUILayout.SimulateTyping("vk-token-1", "1001");
            GUILayout.SimulateButtonClick("login");
            Assert.True(EngineLoop.RunUntil(() => token != null, 2f));
            bool loaded = false;
            // The friends must be loaded before allInstalledFriends is read on the next line; the
            // wait allows up to ten seconds.
            Network.LoadAllFriends(() => loaded = true);
            Assert.True(EngineLoop.RunUntil(() => loaded, 10f));
            // Only after this answer are the playing friends' profiles in Player.friends, which
            // later tests look up by id.
            Send(new RequestFormat(Rq.getUsers, Network.allInstalledFriends.ToArray(), true));
        }

        /// <summary>A scene object as the editor leaves it: UI fields on children, prefab fields on inactive objects.</summary>
        static T Make<T>(string name, Transform parent = null, int depth = 0) where T : Component
        {
            // The object stays inactive while its fields are filled. Unity delays Awake on an
            // inactive object, so the component's own start-up sees every reference already set.
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            // Walks the component's type and each base type until it reaches Unity's own assembly,
            // so fields of game base classes are filled but engine types' fields are not.
            // DeclaredOnly makes each field visited only once.
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Skips fields that already hold an object, abstract or array types, and
                    // everything deeper than four nested levels. The depth limit ends recursion on
                    // component types that refer to each other.
                    if (f.GetValue(c) as UnityEngine.Object != null || f.FieldType.IsAbstract || f.FieldType.IsArray || depth > 4) continue;
                    // A field whose name contains "refab" is treated as a prefab. It is made
                    // without a parent, and below depth 2 it is left empty.
                    bool prefab = f.Name.IndexOf("refab", StringComparison.Ordinal) >= 0;
                    if (prefab && depth > 2) continue;
                    // Non-prefab fields become children of this component, so the hierarchy has
                    // the shape of a UI layout.
                    Transform at = prefab ? null : c.transform;
                    if (f.FieldType == typeof(GameObject)) f.SetValue(c, Child(f.Name, at));
                    else if (f.FieldType == typeof(Transform)) f.SetValue(c, Child(f.Name, at).transform);
                    else if (typeof(botDrawerSystem.BotDrawerBasic).IsAssignableFrom(f.FieldType))
                    {
                        // A player drawer whose slot sprite starts on the body collection's blank sprite.
                        var drawer = (botDrawerSystem.BotDrawerBasic)Child(f.Name, at).AddComponent(f.FieldType);
                        drawer.slotPrefab = Child("DrawerSlot", null);
                        // The slot prefab is inactive, so the drawer can use it as a template for
                        // copies.
                        drawer.slotPrefab.SetActive(false);
                        Program.BlankSprite(drawer.slotPrefab);
                        f.SetValue(c, drawer);
                    }
                    else if (typeof(Component).IsAssignableFrom(f.FieldType))
                    {
                        // The field's type is known only at run time, so Make<T> is closed over it
                        // by reflection. The IsAssignableFrom check above keeps the Component
                        // constraint satisfied, and depth + 1 bounds the recursion.
                        var m = typeof(SocialTests).GetMethod("Make", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(f.FieldType);
                        var made = (Component)m.Invoke(null, new object[] { f.Name, at, depth + 1 });
                        // Make activates every object it builds, so prefab components are switched
                        // back off after their Awake has run.
                        if (prefab) made.gameObject.SetActive(false);
                        f.SetValue(c, made);
                    }
                }
            // Activating last runs Awake and OnEnable with all fields in place.
            go.SetActive(true);
            return c;
        }

        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            // worldPositionStays false keeps the child's local defaults. A null parent leaves the
            // object at the scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static T RegisterWindow<T>(BaseWindow.EType type) where T : BaseWindow
        {
            // The window is built, deactivated, and added to Resources under the windows path plus
            // the type's name, so WinManager can load it when the game asks for that window type.
            T window = Make<T>(type.ToString());
            window.gameObject.SetActive(false);
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + type, window);
            return window;
        }

        static T Opened<T>(BaseWindow.EType type) where T : BaseWindow
        {
            // The message names the window if it has not opened within five seconds. The cast on
            // the next line throws if another class is registered for that type.
            Assert.True(EngineLoop.RunUntil(() => Singleton<WinManager>.instance.IsWindowOpened(type), 5f), type + " opens");
            return (T)Singleton<WinManager>.instance.GetWindow(type);
        }

        [Fact]
        public void FriendsPanelListsPlayingFriendsWithPhotosAndInvitesThroughTheSocialNetwork()
        {
            using (var env = LoggedIn())
            {
                VkLoggedIn(env);
                // The friends arrive with 3002 first. The panel below shows them sorted by level,
                // with 3001 first.
                Assert.Equal(new[] { "3002", "3001" }, Player.friends.Select(f => f.id));

                var panel = Make<FriendsPanel>("FriendsPanel");
                // Make fills only declared fields, so the scroll view's UIPanel and the slot
                // prefab's UIButton are added by hand. The grid's cells are set to a sixth of the
                // screen width.
                panel.scrollView.gameObject.AddComponent<UIPanel>();
                panel.slotPrefab.gameObject.AddComponent<UIButton>();
                panel.slotGrid.cellWidth = Screen.width / 6f;
                var controller = new HousePanelController(null);
                panel.SetController(controller);
                var slots = panel.slotGrid.GetComponentsInChildren<FriendSlot>();
                // The user, the two friends by level, two more invites, one empty slot; the first invite has its own slot.
                Assert.Equal(6, slots.Length);
                Assert.Equal(new[] { "3001", "3002" }, slots.Where(s => s.data.state == St.Normal && !s.data.isUser).Select(s => s.data.player.id));
                Assert.Equal(2, slots.Count(s => s.data.state == St.Invite));
                FriendSlot invite = panel.inviteSlotCont.GetComponentInChildren<FriendSlot>();
                // More players than places: none is cut and no invite is added.
                Assert.Equal(new[] { "3001", "3002", "1001" }, controller.GetScrollPartData(2).Select(d => d.player.id));

                // Each photo is loaded from its url (PhotoLoaderManager) and kept for the next time it is shown.
                FriendSlot olga = controller.FindSlot("3001");
                // All slots must finish loading before the photo checks. The storage lookup is
                // keyed by the same url the slot loaded.
                Assert.True(EngineLoop.RunUntil(() => slots.All(s => !s.photoLoader.isLoading), 5f));
                Assert.True(olga.photoLoader.lastLoadSucceeded);
                Texture2D photo;
                Assert.True(Singleton<PhotoStorage>.instance.TryGetPhoto("https://photos.example/3001.jpg", out photo));
                Assert.Same(photo, olga.photoLoader.photo.mainTexture);

                // A tap on the invite slot opens the invite window with that friend chosen; inviting goes through the network.
                var window = RegisterWindow<InviteFriendWindow>(BaseWindow.EType.InviteFriendWindow);
                window.slotPrefab = panel.slotPrefab;
                // SendMessage calls the slot's OnClick handler as a tap would.
                invite.SendMessage("OnClick");
                var opened = Opened<InviteFriendWindow>(BaseWindow.EType.InviteFriendWindow);
                // The window lists three friends who can be invited. After OnInviteClick the
                // network's invite list drops to two, and the grid on the last line loses one
                // child.
                Assert.Equal(3, opened.friendsGrid.transform.childCount);
                Assert.Equal(invite.data.inviteFriend.id, opened.selectedFriend.id);
                opened.OnInviteClick();
                Assert.True(EngineLoop.RunUntil(() => Network.allInviteFriends.Count() == 2, 5f));
                Settle();
                // Exactly one app request reaches the server, addressed to the chosen friend. The
                // server also stores an invite under that friend's id.
                var sent = env.Server.State.Data["social"]["sentRequests"].AsArray().Single();
                Assert.Equal(invite.data.inviteFriend.id, (string)sent["user_id"]);
                Assert.Equal("invite", (string)sent["type"]);
                Assert.NotNull(env.Server.State.Data["invites"][invite.data.inviteFriend.id]);
                Assert.Equal(2, opened.friendsGrid.transform.childCount);
            }
        }

        [Fact]
        public void HelpToAFriendGoesThroughTheSocialNetworkAndASecondHelpShowsThePopup()
        {
            using (var env = LoggedIn())
            {
                VkLoggedIn(env);
                Player olga = Player.GetFriend("3001");
                var root = Child("House", null);
                var popup = Make<FriendHelpInfoPopup>("HelpHint");
                popup.gameObject.SetActive(false);
                // The popup template is inactive, and the pool makes its popups under a "Hints"
                // child of the house root.
                var pool = new ParentPrefabPool<FriendHelpInfoPopup>(Child("Hints", root.transform), popup, true, true);
                // The root stays inactive while the controller is added and its three buttons are
                // assigned, so its start-up sees the buttons. Init with the pool must come before
                // ShowButtons binds the friend.
                root.SetActive(false);
                var help = root.AddComponent<HelpButtonsController>();
                help.buttons = Enumerable.Range(1, 3).Select(i => Make<HelpButton>("Help" + i, root.transform)).ToArray();
                root.SetActive(true);
                help.Init(pool);
                help.ShowButtons(olga);

                // The friend wishes skill 2: that button helps, through an app request to the friend.
                help.buttons[1].SendMessage("OnClick");
                // sentRequests is null until the first request arrives, so the wait tests for its
                // existence.
                Assert.True(EngineLoop.RunUntil(() => env.Server.State.Data["social"]["sentRequests"] != null, 5f));
                var sent = env.Server.State.Data["social"]["sentRequests"].AsArray().Single();
                Assert.Equal("3001", (string)sent["user_id"]);
                Assert.Equal("skill_2", (string)sent["name"]);
                // The inbox records skill 2 as that friend's help, keyed by the friend's systemId.
                Assert.Equal(2, Singleton<Inbox>.instance.friendsHelp.GetHelpSkill(olga.systemId));

                // Today's help is spent: another try explains it in the popup, without an action button.
                Assert.False(new HelpLogicController(help).TryToHelpFriend(olga, 2));
                var shown = root.GetComponentsInChildren<FriendHelpInfoPopup>().Single();
                Assert.True(shown.gameObject.activeSelf);
                Assert.Equal("Сегодня вы уже помогли этому другу", shown.messageLabel.text);
                Assert.False(shown.actionButton.activeSelf);
                Assert.Single(env.Server.State.Data["social"]["sentRequests"].AsArray());
            }
        }

        [Fact]
        public void WinScreenshotIsMadeWithBothPlayersAndOfferedToTheWall()
        {
            using (var env = LoggedIn())
            {
                VkLoggedIn(env);
                // A ViralsInfo left by an earlier test is cleared before the shop answer fills a
                // new one.
                Fresh(typeof(Singleton<ViralsInfo>));
                // The shop and the sprite collections, as the start leaves them.
                Send(Req(Rq.getShop));
                bool icons = false;
                CollectionManager.Init(() => icons = true);
                Assert.True(EngineLoop.RunUntil(() => icons, 5f));
                var window = Make<WinShowWindow>("WinShowWindow");
                window.gameObject.SetActive(true);
                var go = Child("WinShowWindowManager", null);
                // The manager's object stays inactive until its window and drop controller are
                // set.
                go.SetActive(false);
                var manager = go.AddComponent<WinShowWindowManager>();
                manager.winWindow = window;
                manager.dropItemsController = Make<DropItems.Show.DIWinWindowController>("Drops");
                go.SetActive(true);
                bool cleared = false;
                // The handler is attached before Step, so a clear during that frame is not missed.
                manager.dropItemsController.ItemsCleared += () => cleared = true;
                EngineLoop.Step();

                // The win window binds the user and the rival (onShow), then its share choice posts the screenshot.
                window.maleDrawer.BindPlayer(Player.GetFriend("3002"));
                window.femaleDrawer.BindPlayer(Player.playerData);
                window.screenMaker.SetPlayers(window.maleDrawer, window.femaleDrawer);
                window.shareToggle.value = true;
                // RewardAnimEnd is private, so it is called by reflection, as the end of the
                // reward animation would call it.
                typeof(WinShowWindow).GetMethod("RewardAnimEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, null);

                string file = System.IO.Path.Combine(Application.persistentDataPath, "share_photo.png");
                // The drop items being cleared is what the test waits for before reading the
                // screenshot.
                Assert.True(EngineLoop.RunUntil(() => cleared, 10f));
                Assert.Equal("Ivan", window.screenMaker.malePic.bottomLabel.text);
                Assert.True(window.screenMaker.malePic.photoLoader.lastLoadSucceeded);
                // The first four bytes are the PNG file signature, so the share photo was written
                // as a PNG.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, System.IO.File.ReadAllBytes(file).Take(4));
                Assert.Contains("getViral", env.Server.Game.Received);
                // The SDK's share dialog (its editor mock here) reports the post cancelled: no win photo is counted.
                Assert.DoesNotContain("publishWinPhoto", env.Server.Game.Received);
            }
        }

        [Fact]
        public void EnergyAdSlotIsHiddenWithoutAnAdAndAdCountersFollowTheServer()
        {
            using (var env = LoggedIn())
            {
                // The model's ads manager hooked the RequestBehaviour the engine reset replaced: it gets a new one.
                var ads = new ADS.FCAdsManager();
                // The private mAdsManager is replaced by reflection. Both ad requests then go in
                // one batch so the new manager reads both answers.
                typeof(GameModel).GetField("mAdsManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Singleton<GameModel>.instance, ads);
                Send(Req(Rq.videoAdSlots), Req(Rq.videoAdReset));
                Assert.Equal(3, ads.GetAdLimit(ADS.FCAdsConsts.ENERGY));
                Assert.Equal(2, ads.GetAdLimit(ADS.FCAdsConsts.SHOW_PRIZE));

                // The server offers an energy ad, but no ad network has one: the slot stays hidden and the miss is counted.
                RegisterWindow<BuyEnergyWindow>(BaseWindow.EType.BuyEnergy).energyTab = null;
                // BuyEnergyWindow was registered above with energyTab set to null.
                WinHelper.ShowBuyEnergyWindow(1);
                var window = Opened<BuyEnergyWindow>(BaseWindow.EType.BuyEnergy);
                Assert.False(window.adSlot.gameObject.activeSelf);
                Settle();
                // Assert.Single with a value checks that exactly one received request equals
                // "trackEvent", which is the one counted miss.
                Assert.Single(env.Server.Game.Received, "trackEvent");
                Assert.False(ADS.FCAdsHelper.TryShowAd(ads, ADS.FCAdsConsts.ENERGY, null, null));

                // Energy ads used up elsewhere: the next answer's counter; a slot the server closes is no offer, no miss.
                var slot = env.Server.State.Data["videoAds"]["EnergyToShow"];
                // The server's energy slot is closed with a zero limit. The next videoAdSlots
                // answer brings that counter to the client.
                slot["limit"] = 0;
                slot["status"] = "unavailable";
                Send(Req(Rq.videoAdSlots));
                Assert.Equal(0, ads.GetAdLimit(ADS.FCAdsConsts.ENERGY));
                Assert.False(ads.AskToShowAD(ADS.FCAdsConsts.ENERGY, true));
                Settle();
                // The count stays at one, so asking for an ad on a closed slot tracked nothing.
                Assert.Single(env.Server.Game.Received, "trackEvent");
            }
        }

        [Fact]
        public void GameEventsReachTheAnalyticsTrackersAndTheServer()
        {
            using (var env = LoggedIn())
            {
                // One left tracking by an earlier game model stops; the start tracks the new one.
                ResourceSingletonBehaviour<StatisticsManager>.instance.StopTracking();
                EngineLoop.Step();
                var stats = ResourceSingletonBehaviour<StatisticsManager>.instance;
                stats.StartTracking();
                // The finally block stops tracking even when an assert fails, so no tracker runs
                // into later tests.
                try
                {
                    var logged = stats.googleAnalytics.loggedEvents;
                    // Starting tracking logs a session start and the game_start screen as the last
                    // two events.
                    Assert.Equal(new[] { "session start", "screen: game_start" }, logged.Skip(logged.Count - 2));
                    // These counts taken before the dispatches let the later asserts look only at
                    // what the dispatches added.
                    int before = logged.Count, logins = AppsFlyer.trackedEvents.Count(e => e.name == AFInAppEvents.LOGIN);
                    GameEventsDispatcher.DispatchClickLogin();
                    GameEventsDispatcher.DispatchUserLoginInEvent(false);
                    GameEventsDispatcher.DispatchLevelUp(4);
                    // A login that is not through the real network, and level 4, add nothing. Only
                    // the click is logged.
                    Assert.Equal(new[] { "screen: click_login" }, logged.Skip(before));
                    // Only a real network's login and the first levels count.
                    GameEventsDispatcher.DispatchUserLoginInEvent(true);
                    GameEventsDispatcher.DispatchLevelUp(2);
                    Assert.Equal(new[] { "screen: click_login", "screen: user_login", "screen: level_up_2" }, logged.Skip(before));
                    Assert.True(AppsFlyer.trackedEvents.Count(e => e.name == AFInAppEvents.LOGIN) > logins);

                    Statistics.StatisticsEvent.OnFirstSessionChooseSex(false);
                    Statistics.StatisticsEvent.OnHermitShowSocProgressWnd();
                    Settle();
                    // Each of the two statistics events reaches the server as one statisticEvent
                    // request.
                    Assert.Equal(2, env.Server.Game.Received.Count(r => r == "statisticEvent"));
                }
                finally
                {
                    stats.StopTracking();
                }
            }
        }

        [Fact]
        public void LocalNotificationsAreScheduledWhenTheGameGoesToTheBackgroundAndReportedWhenItReturns()
        {
            // The generators register as the game makes them: retention, daily bonus, user (energy, craft, buffs), office (work).
            using (var env = LoggedIn(() =>
            {
                // This runs before login, so the notification generators register with fresh
                // managers. ToString only forces the DailyNotification singleton into being.
                FreshNotifications();
                Fresh(typeof(Singleton<DailyNotification>));
                Fresh(typeof(Singleton<User>));
                Singleton<DailyNotification>.instance.ToString();
                Singleton<Office>.instance.Init();
            }))
            {
                // The user state is set before the requests, so the answers carry level 2, five
                // energy with the next unit in 60, and item 9001 in store.
                env.Server.State.User["level"] = 2;
                env.Server.State.User["energy"] = new JsonObject { ["energy"] = 5, ["nextAfter"] = 60 };
                env.Server.State.User["store"]["9001"] = 1;
                // The first batch loads the shop, parameters and works. The second starts the
                // daily bonus, work 2, craft 5021 and buff 9001, then reads the user back.
                Send(Req(Rq.getShop), Req(Rq.getParameters),
                    Req(Rq.getWorks));
                Send(Req(Rq.receiveDailyBonus), Req(Rq.workStart, 2),
                    Req(Rq.craftStart, 5021), Req(Rq.useBuff, 9001),
                    Req(Rq.getCurrentUser));

                // Pausing the app schedules all notifications through one native call. Its first
                // argument is a JSON array of entries with id and message.
                EngineLoop.SendApplicationPause(true);
                var call = AndroidJavaObject.calls.Single(c => c.method == "ScheduleLocalNotifications");
                var sent = SimpleJSON.JSON.Parse((string)call.args[0]).AsArray;
                var ids = Enumerable.Range(0, sent.Count).Select(i => sent[i]["id"].Value).ToList();
                foreach (string id in new[] { "n_energy", "n_daily", "n_work", "n_craft", "n_buff", "n_ret1", "n_ret2" })
                    Assert.Contains(id, ids);
                Assert.Contains("Microwave is ready", Enumerable.Range(0, sent.Count).Select(i => sent[i]["message"].Value));
                Assert.Equal("240 coins earned", sent[ids.IndexOf("n_work")]["message"].Value);

                // Back in the game (loaded): the notifications clicked and seen are reported once and forgotten.
                EngineLoop.SendApplicationPause(false);
                // The clicked id comes first in the report, then the viewed ids, joined by commas.
                GameLoaded(() => Notified("{\"received\":{\"id\":\"n_energy\"},\"viewed\":[{\"id\":\"n_ret1\"}]}"));
                var tracked = env.Server.State.Data["notificationsTracked"].AsArray().Single();
                Assert.Equal("n_energy", (string)tracked["clicked"]);
                Assert.Equal("n_energy,n_ret1", (string)tracked["ids"]);
                // Once reported, the received data is cleared, so the same clicks are not sent
                // again.
                Assert.False(Singleton<Notifications.NotificationsManager>.instance.hasReceivedData);
            }
        }

        /// <summary>The plug-in's Java side reports the notifications the player clicked and saw.</summary>
        static void Notified(string json)
        {
            // The manager is found by object name, and its handler is called with the JSON as the
            // native side would send it.
            GameObject.Find("NotificationsManager").SendMessage("OnGetNotification", json);
            Settle();
        }

        /// <summary>Runs with the game loaded, as the start leaves it (GameModel.gameLoaded).</summary>
        static void GameLoaded(Action action)
        {
            PropertyInfo loaded = typeof(GameModel).GetProperty("gameLoaded");
            // gameLoaded is a static property, so null is the target. Its old value is restored in
            // finally even if the action throws.
            object was = loaded.GetValue(null);
            loaded.SetValue(null, true);
            try { action(); } finally { loaded.SetValue(null, was); }
        }

        static void FreshNotifications()
        {
            // Both notification managers are cleared before the FCNotificationManager is reset, so
            // each test sees only its own generators.
            Fresh(typeof(Singleton<Notifications.NotificationsManager>));
            Fresh(typeof(Singleton<FCNotificationManager>));
            Singleton<FCNotificationManager>.instance.Reset();
        }

        [Fact]
        public void VideoRecordingWithoutARecorderRemovesItselfAndItsButton()
        {
            using (LoggedIn())
            {
                var controller = Make<VideoRecordingController>("VideoRecording");
                // Make does not set the button's back-reference to the controller, so it is set
                // here.
                controller.videoRecButton.controller = controller;
                // The device's recorder prefab: nothing on this machine records.
                controller.androidRecorderPrefab = Child("AndroidRecorder", null);
                controller.androidRecorderPrefab.SetActive(false);
                controller.topPanelRecordingSign.SetActive(true);
                var button = controller.videoRecButton.gameObject;
                controller.Init(Singleton<ShowLogic.TVShow>.instance.GetPresenter().GetMSPresenter());
                Assert.False(controller.isSupported);
                Assert.False(controller.topPanelRecordingSign.activeSelf);
                // Unity destroys objects at the end of the frame, so one step is needed. Destroyed
                // objects then compare equal to null through Unity's == overload.
                EngineLoop.Step();
                Assert.True(controller == null);
                Assert.True(button == null);
            }
        }

        [Fact]
        public void RateUsSupportChoiceAnswersLaterAndOpensTheSupportWindowThatSendsTheTicket()
        {
            using (var env = LoggedIn())
            {
                Send(Req(Rq.getParameters));
                // This window is registered as an instance directly, unlike RegisterWindow, which
                // adds it to Resources.
                Singleton<WinManager>.instance.RegisterWindow(Make<SupportWindow>("SupportWindow"));

                // The server asks for a rating: a low rate offers support; choosing it answers "later", and the question stops.
                env.Server.State.Data["rateUs"] = new JsonObject { ["askAt"] = 0 };
                Send(Req(Rq.getCurrentUser));
                Opened<RateUsWindow>(BaseWindow.EType.RateUsWindow).OnLowRateClick();
                Opened<ModalDialog>(BaseWindow.EType.ModalDialog).button1.OnClick();
                var form = Opened<SupportWindow>(BaseWindow.EType.SupportWindow).content;
                Settle();
                Assert.Equal("later", (string)env.Server.State.Data["rateUs"]["status"]);

                // The support layout shows the e-mail field; an empty message only shows the error.
                Assert.Equal("Опишите проблему — мы скоро ответим", form.descriptionLabel.text);
                Assert.True(form.emailInput.gameObject.activeSelf);
                // An empty message only shows the error label. Later, after a successful send, the
                // message field is cleared.
                form.SendToSupport();
                Assert.True(form.errorLabel.gameObject.activeSelf);
                form.messageInput.value = "The show froze";
                form.emailInput.value = "me@example.com";
                form.SendToSupport();
                Settle();
                var ticket = env.Server.State.Data["supportTickets"].AsArray().Single();
                // The ticket carries the first topic, bug, with the message and e-mail in this
                // exact order.
                Assert.Equal("{\"category\":\"bug\",\"message\":\"The show froze\",\"email\":\"me@example.com\"}", ticket.ToJsonString());
                Assert.Equal("", form.messageInput.value);

                // After a restart and a fresh user answer, the stored "later" status keeps the
                // rating window closed.
                Singleton<WinManager>.instance.Restart();
                Send(Req(Rq.getCurrentUser));
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.RateUsWindow));
            }
        }

        [Fact]
        public void NotificationsWithoutTemplateAreSkippedRetentionIsDailyForAWeekAndTrackingWaitsForLevelTwo()
        {
            using (var env = LoggedIn(FreshNotifications))
            {
                var templates = new SimpleJSON.JSONArray();
                // Nine retention templates are made, r1 to r9 with types Retention_1 to
                // Retention_9, and no energy template.
                for (int i = 1; i <= 9; i++)
                    templates.Add(SimpleJSON.JSON.Parse("{\"id\":\"r" + i + "\",\"type\":\"Retention_" + i + "\",\"title\":\"T\",\"message\":\"M\"}"));
                Singleton<FCNotificationManager>.instance.ParseParams(templates);
                // The energy notification has a time of 600 seconds but no template, so it is
                // skipped.
                EnergyNotification.Init(() => 600f);

                EngineLoop.SendApplicationPause(true);
                var sent = SimpleJSON.JSON.Parse((string)AndroidJavaObject.calls.Single(c => c.method == "ScheduleLocalNotifications").args[0]).AsArray;
                // No energy template: that one is left out. Seven retention ones, a day apart, weekly.
                Assert.Equal(7, sent.Count);
                // Only seven of the nine templates are used. Their delays are 1 to 7 days in
                // seconds, 86400 up to 604800, and each repeats every 604800 seconds.
                Assert.Equal(Enumerable.Range(1, 7).Select(d => d * 86400), Enumerable.Range(0, 7).Select(i => sent[i]["delay"].AsInt));
                Assert.All(Enumerable.Range(0, 7), i => Assert.Equal(7 * 86400, sent[i]["period"].AsInt));
                Assert.All(Enumerable.Range(0, 7), i => Assert.Equal(sent[i]["type"].Value, sent[i]["category"].Value));

                // A level 1 player's clicks are kept until the player is past level 1, then all are reported.
                GameLoaded(() => Notified("{\"received\":{\"id\":\"r1\"}}"));
                Assert.True(Singleton<Notifications.NotificationsManager>.instance.hasReceivedData);
                Assert.DoesNotContain("trackNotifications", env.Server.Game.Received);
                // Raising the level on the server and reading the user back puts the player past
                // level 1 before the next report.
                env.Server.State.User["level"] = 2;
                Send(Req(Rq.getCurrentUser));
                GameLoaded(() => Notified("{\"viewed\":[{\"id\":\"r2\"},{\"id\":\"r3\"}]}"));
                var tracked = env.Server.State.Data["notificationsTracked"].AsArray();
                // Two reports are sent. The first is the clicked r1 that was kept, and the second
                // is the viewed r2 and r3 with an empty clicked id.
                Assert.Equal(new[] { "r1", "r2,r3" }, tracked.Select(t => (string)t["ids"]));
                Assert.Equal(new[] { "r1", "" }, tracked.Select(t => (string)t["clicked"]));
            }
        }

        [Fact]
        public void PhotoLoaderShowsTheDefaultAtOnceKeepsOnlyTheLatestLoadAndReusesDownloads()
        {
            using (LoggedIn())
            {
                Singleton<PhotoStorage>.instance.Reset();
                var loader = Make<PhotoLoader>("Photo");
                loader.defaultPhotos = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
                int finished = 0;
                // An empty url shows the female default, at index 1, and calls the callback once
                // at once.
                loader.LoadPhoto("", PhotoLoader.PHOTO_FEMALE, () => finished++);
                Assert.Same(loader.defaultPhotos[1], loader.photo.mainTexture);
                Assert.Equal(1, finished);

                // A newer load replaces one still running: only the newer one finishes and is kept.
                string first = "https://photos.example/a.jpg", second = "https://photos.example/b.jpg";
                bool firstDone = false, secondDone = false;
                // A pending load shows the male default, at index 0, until the download arrives.
                loader.LoadPhoto(first, PhotoLoader.PHOTO_MALE, () => firstDone = true);
                Assert.Same(loader.defaultPhotos[0], loader.photo.mainTexture);
                loader.LoadPhoto(second, PhotoLoader.PHOTO_MALE, () => secondDone = true);
                Assert.True(EngineLoop.RunUntil(() => secondDone, 5f));
                // RunUntil with a false condition just lets half a second pass, so a first load
                // that was not dropped would have finished.
                EngineLoop.RunUntil(() => false, 0.5f);
                Assert.False(firstDone);
                Texture2D photo;
                Assert.False(Singleton<PhotoStorage>.instance.TryGetPhoto(first, out photo));
                Assert.True(Singleton<PhotoStorage>.instance.TryGetPhoto(second, out photo));
                Assert.Same(photo, loader.photo.mainTexture);

                // Shown again elsewhere, a downloaded photo is taken as it is.
                var other = Make<PhotoLoader>("Other");
                // A url already in storage is shown at once with no load started, even without a
                // callback.
                other.LoadPhoto(second, PhotoLoader.PHOTO_USER);
                Assert.False(other.isLoading);
                Assert.Same(photo, other.photo.mainTexture);
            }
        }

        [Fact]
        public void ATicketTheServerRefusesKeepsTheFormAndRateUsAnswersFollowTheChoice()
        {
            using (var env = LoggedIn())
            {
                Send(Req(Rq.getParameters));
                var form = Make<SupportWindowContent>("SupportWindow");
                // UpdateContent with null prepares the form before topics are read from the
                // parameters answer.
                form.UpdateContent(null);
                var support = Singleton<SupportManager>.instance;
                Assert.Equal(new[] { "bug", "payment" }, support.GetTopics().Select(t => t.id));
                int failed = 0;
                Action onFailed = () => failed++;
                // The handler is removed at the end of this step so it does not outlive the test.
                support.OnMessageFailed += onFailed;
                // The server has closed the topic since the game got the list.
                env.Server.State.Data["parameters"]["supportCategories"].AsArray().RemoveAt(0);
                form.messageInput.value = "Hello";
                form.SendToSupport();
                Settle();
                support.OnMessageFailed -= onFailed;
                Assert.Equal(1, failed);
                // On failure the form keeps the message and no ticket is stored.
                Assert.Equal("Hello", form.messageInput.value);
                Assert.Null(env.Server.State.Data["supportTickets"]);

                // "Don't show again" ticked, the window closed: never again; a rating opens the store page.
                WinHelper.ShowRateUsWindow();
                var rate = Opened<RateUsWindow>(BaseWindow.EType.RateUsWindow);
                // UIToggle.current is set as the UI library does while a toggle's change callback
                // runs.
                UIToggle.current = Make<UIToggle>("DontShow");
                UIToggle.current.value = true;
                rate.OnCheckBoxChange();
                rate.OnCloseClick();
                Settle();
                Assert.Equal("dontShow", (string)env.Server.State.Data["rateUs"]["status"]);
                WinHelper.ShowRateUsWindow();
                Opened<RateUsWindow>(BaseWindow.EType.RateUsWindow).OnRateClick();
                Settle();
                Assert.Equal("rate", (string)env.Server.State.Data["rateUs"]["status"]);
                // Rating records "rate" on the server and opens a market: link to the store.
                Assert.StartsWith("market://", Application.openedUrls.Last());
            }
        }
    }
}
