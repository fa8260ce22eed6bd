using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using winSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Friends, photos, screenshots, ads, statistics, notifications, video recording and support (issue 12):
    /// a logged-in player (the user record asked through the real RequestBehaviour from the GameServer
    /// stand-in, data/social.json), the social network logged in through the plug-in's VK mock against the
    /// social API stand-in, and the area's scene objects built as their prefabs hold them.
    /// </summary>
    [Collection("Engine")]
    public class SocialTests : IDisposable
    {
        public void Dispose()
        {
            Singleton<WinManager>.instance.Restart();
        }

        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }
        static User Player { get { return Singleton<User>.instance; } }
        static Social.ISocialNetwork Network { get { return Singleton<Social.SNManager>.instance.network; } }

        static void Send(params RequestFormat[] requests)
        {
            Requests.SendSeveral(null, requests);
            Answered();
        }

        static void Answered()
        {
            bool done = false;
            EngineLoop.Step();
            Requests.WaitForAllRequestsComplete(() => done = true);
            Assert.True(EngineLoop.RunUntil(() => done, 10f));
            EngineLoop.Step();
        }

        // A singleton left by an earlier test holds objects EngineLoop.Reset destroyed: start from none.
        static void Fresh(Type singleton)
        {
            singleton.GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static TestEnv LoggedIn(Action fresh = null)
        {
            var env = new TestEnv(createdPlayer: true);
            if (fresh != null) fresh();
            Singleton<WinManager>.instance.Restart();
            Player.Reset();
            Send(new RequestFormat(RequestBehaviour.Requests.getCurrentUser));
            return env;
        }

        /// <summary>
        /// The VK network logged in through the plug-in's mock (the player types the token the social API
        /// knows), its friend lists loaded, and the friends who play asked from the game server as the
        /// start batch asks them (GameModel.OnGameStarted).
        /// </summary>
        static void VkLoggedIn()
        {
            Fresh(typeof(UnityVKPluginNS.VKSdk));
            Singleton<Social.SNManager>.instance.Reset();
            Singleton<Social.SNManager>.instance.InitNetwork(true);
            Assert.True(EngineLoop.RunUntil(() => Singleton<Social.SNManager>.instance.isNetworkInited, 2f));
            string token = null;
            Network.Login(t => token = t);
            GUILayout.SimulateTyping("vk-token-1", "1001");
            GUILayout.SimulateButtonClick("login");
            Assert.True(EngineLoop.RunUntil(() => token != null, 2f));
            bool loaded = false;
            Network.LoadAllFriends(() => loaded = true);
            Assert.True(EngineLoop.RunUntil(() => loaded, 10f));
            Send(new RequestFormat(RequestBehaviour.Requests.getUsers, Network.allInstalledFriends.ToArray(), true));
        }

        /// <summary>A scene object as the editor leaves it: its unset UI fields point at children
        /// (prefab fields at inactive objects of their own), wired the same way.</summary>
        static T Make<T>(string name, Transform parent = null, int depth = 0) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) as UnityEngine.Object != null || f.FieldType.IsAbstract || f.FieldType.IsArray || depth > 4) continue;
                    bool prefab = f.Name.IndexOf("refab", StringComparison.Ordinal) >= 0;
                    if (prefab && depth > 2) continue;
                    Transform at = prefab ? null : c.transform;
                    if (f.FieldType == typeof(GameObject)) f.SetValue(c, Child(f.Name, at));
                    else if (f.FieldType == typeof(Transform)) f.SetValue(c, Child(f.Name, at).transform);
                    else if (typeof(botDrawerSystem.BotDrawerBasic).IsAssignableFrom(f.FieldType))
                    {
                        // A player drawer whose slot sprite starts on the body collection's blank sprite.
                        var drawer = (botDrawerSystem.BotDrawerBasic)Child(f.Name, at).AddComponent(f.FieldType);
                        var body = new GameObject("BodyCollection").AddComponent<tk2dSpriteCollectionData>();
                        body.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "blank", material = new Material(Shader.Find("tk2d/BlendVertexColor")) } };
                        drawer.slotPrefab = Child("DrawerSlot", null);
                        drawer.slotPrefab.SetActive(false);
                        drawer.slotPrefab.AddComponent<tk2dSprite>().Collection = body;
                        f.SetValue(c, drawer);
                    }
                    else if (typeof(Component).IsAssignableFrom(f.FieldType))
                    {
                        var m = typeof(SocialTests).GetMethod("Make", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(f.FieldType);
                        var made = (Component)m.Invoke(null, new object[] { f.Name, at, depth + 1 });
                        if (prefab) made.gameObject.SetActive(false);
                        f.SetValue(c, made);
                    }
                }
            go.SetActive(true);
            return c;
        }

        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static T RegisterWindow<T>(BaseWindow.EType type) where T : BaseWindow
        {
            T window = Make<T>(type.ToString());
            window.gameObject.SetActive(false);
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + type, window);
            return window;
        }

        static T Opened<T>(BaseWindow.EType type) where T : BaseWindow
        {
            Assert.True(EngineLoop.RunUntil(() => Singleton<WinManager>.instance.IsWindowOpened(type), 5f), type + " opens");
            return (T)Singleton<WinManager>.instance.GetWindow(type);
        }

        [Fact]
        public void FriendsPanelListsPlayingFriendsWithPhotosAndInvitesThroughTheSocialNetwork()
        {
            using (var env = LoggedIn())
            {
                VkLoggedIn();
                Assert.Equal(new[] { "3002", "3001" }, Player.friends.Select(f => f.id));

                var panel = Make<FriendsPanel>("FriendsPanel");
                panel.scrollView.gameObject.AddComponent<UIPanel>();
                panel.slotPrefab.gameObject.AddComponent<UIButton>();
                panel.slotGrid.cellWidth = Screen.width / 6f;
                var controller = new HousePanelController(null);
                panel.SetController(controller);
                var slots = panel.slotGrid.GetComponentsInChildren<FriendSlot>();
                // The user, the two friends by level, two more invites, one empty slot; the first invite has its own slot.
                Assert.Equal(6, slots.Length);
                Assert.Equal(new[] { "3001", "3002" }, slots.Where(s => s.data.state == FriendSlot.SData.EState.Normal && !s.data.isUser).Select(s => s.data.player.id));
                Assert.Equal(2, slots.Count(s => s.data.state == FriendSlot.SData.EState.Invite));
                Assert.Equal(FriendSlot.SData.EState.Empty, slots.Last().data.state);
                FriendSlot invite = panel.inviteSlotCont.GetComponentInChildren<FriendSlot>();
                Assert.Equal(FriendSlot.SData.EState.Invite, invite.data.state);

                // Each photo is loaded from its url (PhotoLoaderManager) and kept for the next time it is shown.
                FriendSlot olga = controller.FindSlot("3001");
                Assert.True(EngineLoop.RunUntil(() => slots.All(s => !s.photoLoader.isLoading), 5f));
                Assert.True(olga.photoLoader.lastLoadSucceeded);
                Texture2D photo;
                Assert.True(Singleton<PhotoStorage>.instance.TryGetPhoto("https://photos.example/3001.jpg", out photo));
                Assert.Same(photo, olga.photoLoader.photo.mainTexture);

                // A tap on the invite slot opens the invite window with that friend chosen; inviting goes through the network.
                var window = RegisterWindow<InviteFriendWindow>(BaseWindow.EType.InviteFriendWindow);
                window.slotPrefab = panel.slotPrefab;
                invite.SendMessage("OnClick");
                var opened = Opened<InviteFriendWindow>(BaseWindow.EType.InviteFriendWindow);
                Assert.Equal(3, opened.friendsGrid.transform.childCount);
                Assert.Equal(invite.data.inviteFriend.id, opened.selectedFriend.id);
                opened.OnInviteClick();
                Assert.True(EngineLoop.RunUntil(() => env.Server.Game.Received.Contains("inviteFriendsSocial"), 5f));
                Answered();
                var sent = env.Server.State.Data["social"]["sentRequests"].AsArray().Single();
                Assert.Equal(invite.data.inviteFriend.id, (string)sent["user_id"]);
                Assert.Equal("invite", (string)sent["type"]);
                Assert.NotNull(env.Server.State.Data["invites"][invite.data.inviteFriend.id]);
                Assert.Equal(2, Network.allInviteFriends.Count());
                Assert.Equal(2, opened.friendsGrid.transform.childCount);
            }
        }

        [Fact]
        public void HelpToAFriendGoesThroughTheSocialNetworkAndASecondHelpShowsThePopup()
        {
            using (var env = LoggedIn())
            {
                VkLoggedIn();
                Player olga = Player.GetFriend("3001");
                var root = Child("House", null);
                var popup = Make<FriendHelpInfoPopup>("HelpHint");
                popup.gameObject.SetActive(false);
                var pool = new ParentPrefabPool<FriendHelpInfoPopup>(Child("Hints", root.transform), popup, true, true);
                root.SetActive(false);
                var help = root.AddComponent<HelpButtonsController>();
                help.buttons = Enumerable.Range(1, 3).Select(i => Make<HelpButton>("Help" + i, root.transform)).ToArray();
                root.SetActive(true);
                help.Init(pool);
                help.ShowButtons(olga);

                // The friend wishes skill 2: that button helps, through an app request to the friend.
                help.buttons[1].SendMessage("OnClick");
                Assert.True(EngineLoop.RunUntil(() => env.Server.State.Data["social"]["sentRequests"] != null, 5f));
                var sent = env.Server.State.Data["social"]["sentRequests"].AsArray().Single();
                Assert.Equal("3001", (string)sent["user_id"]);
                Assert.Equal("skill_2", (string)sent["name"]);
                Assert.Equal(2, Singleton<Inbox>.instance.friendsHelp.GetHelpSkill(olga.systemId));

                // Today's help is spent: another try explains it in the popup, without an action button.
                Assert.False(new HelpLogicController(help).TryToHelpFriend(olga, 2));
                var shown = root.GetComponentsInChildren<FriendHelpInfoPopup>().Single();
                Assert.True(shown.gameObject.activeSelf);
                Assert.Equal(Singleton<FCLocalization>.instance.GetStr("ET_HELP_NOT_AVAILABLE"), shown.messageLabel.text);
                Assert.False(shown.actionButton.activeSelf);
                Assert.Single(env.Server.State.Data["social"]["sentRequests"].AsArray());
            }
        }

        [Fact]
        public void WinScreenshotIsMadeWithBothPlayersAndOfferedToTheWall()
        {
            using (var env = LoggedIn())
            {
                VkLoggedIn();
                Fresh(typeof(Singleton<ViralsInfo>));
                // The shop and the sprite collections, as the start leaves them.
                Send(new RequestFormat(RequestBehaviour.Requests.getShop));
                bool icons = false;
                CollectionManager.Init(() => icons = true);
                Assert.True(EngineLoop.RunUntil(() => icons, 5f));
                // The win window on screen (it hides itself when made unshown).
                var window = Make<WinShowWindow>("WinShowWindow");
                window.gameObject.SetActive(true);
                var go = Child("WinShowWindowManager", null);
                go.SetActive(false);
                var manager = go.AddComponent<WinShowWindowManager>();
                manager.winWindow = window;
                manager.dropItemsController = Make<DropItems.Show.DIWinWindowController>("Drops");
                go.SetActive(true);
                bool cleared = false;
                manager.dropItemsController.ItemsCleared += () => cleared = true;
                EngineLoop.Step();

                // The win window binds the user and the rival (onShow), then its share choice posts the screenshot.
                window.maleDrawer.BindPlayer(Player.GetFriend("3002"));
                window.femaleDrawer.BindPlayer(Player.playerData);
                window.screenMaker.SetPlayers(window.maleDrawer, window.femaleDrawer);
                window.shareToggle.value = true;
                typeof(WinShowWindow).GetMethod("RewardAnimEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, null);

                string file = System.IO.Path.Combine(Application.persistentDataPath, "share_photo.png");
                Assert.True(EngineLoop.RunUntil(() => cleared, 10f));
                Assert.Equal("Ivan", window.screenMaker.malePic.bottomLabel.text);
                Assert.True(window.screenMaker.malePic.photoLoader.lastLoadSucceeded);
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
                // The game model's ads manager hooked its videoAdSlots handler on the RequestBehaviour of its
                // time; the engine reset made a new one, so the model gets its manager again.
                var ads = new ADS.FCAdsManager();
                typeof(GameModel).GetField("mAdsManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Singleton<GameModel>.instance, ads);
                Send(new RequestFormat(RequestBehaviour.Requests.videoAdSlots), new RequestFormat(RequestBehaviour.Requests.videoAdReset));
                Assert.Equal(3, ads.GetAdLimit(ADS.FCAdsConsts.ENERGY));
                Assert.Equal(2, ads.GetAdLimit(ADS.FCAdsConsts.SHOW_PRIZE));

                // The server offers an energy ad, but no ad network has one: the slot stays hidden and the miss is counted.
                RegisterWindow<BuyEnergyWindow>(BaseWindow.EType.BuyEnergy);
                WinHelper.ShowBuyEnergyWindow(1);
                var window = Opened<BuyEnergyWindow>(BaseWindow.EType.BuyEnergy);
                Assert.False(window.adSlot.gameObject.activeSelf);
                Answered();
                Assert.Single(env.Server.Game.Received, "trackEvent");
                Assert.False(ADS.FCAdsHelper.TryShowAd(ads, ADS.FCAdsConsts.ENERGY, null, null));

                // The day's energy ads used up elsewhere: the next slots answer carries the server's counter, and a
                // slot the server closes is no offer (and no miss) at all.
                var slot = env.Server.State.Data["videoAds"]["EnergyToShow"];
                slot["limit"] = 0;
                slot["status"] = "unavailable";
                Send(new RequestFormat(RequestBehaviour.Requests.videoAdSlots));
                Assert.Equal(0, ads.GetAdLimit(ADS.FCAdsConsts.ENERGY));
                Assert.False(ads.AskToShowAD(ADS.FCAdsConsts.ENERGY, true));
                Answered();
                Assert.Single(env.Server.Game.Received, "trackEvent");
            }
        }

        [Fact]
        public void GameEventsReachTheAnalyticsTrackersAndTheServer()
        {
            using (var env = LoggedIn())
            {
                // A manager left tracking by an earlier game model stops; the game model's start tracks the new one.
                ResourceSingletonBehaviour<StatisticsManager>.instance.StopTracking();
                EngineLoop.Step();
                var stats = ResourceSingletonBehaviour<StatisticsManager>.instance;
                stats.StartTracking();
                try
                {
                    var logged = stats.googleAnalytics.loggedEvents;
                    Assert.Equal(new[] { "session start", "screen: game_start" }, logged.Skip(logged.Count - 2));
                    int before = logged.Count, logins = AppsFlyer.trackedEvents.Count(e => e.name == AFInAppEvents.LOGIN);
                    GameEventsDispatcher.DispatchClickLogin();
                    GameEventsDispatcher.DispatchUserLoginInEvent(false);
                    GameEventsDispatcher.DispatchLevelUp(4);
                    Assert.Equal(new[] { "screen: click_login" }, logged.Skip(before));
                    // Only a real network's login and the first levels count.
                    GameEventsDispatcher.DispatchUserLoginInEvent(true);
                    GameEventsDispatcher.DispatchLevelUp(2);
                    Assert.Equal(new[] { "screen: click_login", "screen: user_login", "screen: level_up_2" }, logged.Skip(before));
                    Assert.True(AppsFlyer.trackedEvents.Count(e => e.name == AFInAppEvents.LOGIN) > logins);

                    Statistics.StatisticsEvent.OnFirstSessionChooseSex(false);
                    Statistics.StatisticsEvent.OnHermitShowSocProgressWnd();
                    Answered();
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
            // The notification generators register with the plug-in's manager as the game makes them: the
            // manager, the game's notification manager (retention), the daily bonus one, the user (energy,
            // craft, buffs) and the office (work).
            using (var env = LoggedIn(() =>
            {
                Fresh(typeof(Singleton<Notifications.NotificationsManager>));
                Fresh(typeof(Singleton<FCNotificationManager>));
                Fresh(typeof(Singleton<DailyNotification>));
                Fresh(typeof(Singleton<User>));
                Singleton<FCNotificationManager>.instance.Reset();
                Singleton<DailyNotification>.instance.ToString();
                Singleton<Office>.instance.Init();
            }))
            {
                env.Server.State.User["level"] = 2;
                env.Server.State.User["energy"] = new JsonObject { ["energy"] = 5, ["nextAfter"] = 60 };
                env.Server.State.User["store"]["9001"] = 1;
                Send(new RequestFormat(RequestBehaviour.Requests.getShop), new RequestFormat(RequestBehaviour.Requests.getParameters),
                    new RequestFormat(RequestBehaviour.Requests.getWorks));
                Send(new RequestFormat(RequestBehaviour.Requests.receiveDailyBonus), new RequestFormat(RequestBehaviour.Requests.workStart, new object[] { 2 }),
                    new RequestFormat(RequestBehaviour.Requests.craftStart, new object[] { 5021 }), new RequestFormat(RequestBehaviour.Requests.useBuff, new object[] { 9001 }),
                    new RequestFormat(RequestBehaviour.Requests.getCurrentUser));

                EngineLoop.SendApplicationPause(true);
                var call = AndroidJavaObject.calls.Single(c => c.method == "ScheduleLocalNotifications");
                var sent = SimpleJSON.JSON.Parse((string)call.args[0]).AsArray;
                var ids = Enumerable.Range(0, sent.Count).Select(i => sent[i]["id"].Value).ToList();
                foreach (string id in new[] { "n_energy", "n_daily", "n_work", "n_craft", "n_buff", "n_ret1", "n_ret2" })
                    Assert.Contains(id, ids);
                Assert.Contains("Microwave is ready", Enumerable.Range(0, sent.Count).Select(i => sent[i]["message"].Value));
                Assert.Equal("240 coins earned", sent[ids.IndexOf("n_work")]["message"].Value);

                // Back in the game: the notifications clicked and seen are reported once and forgotten.
                typeof(GameModel).GetProperty("gameLoaded").SetValue(null, true);
                EngineLoop.SendApplicationPause(false);
                GameObject.Find("NotificationsManager").SendMessage("OnGetNotification", "{\"received\":{\"id\":\"n_energy\"},\"viewed\":[{\"id\":\"n_ret1\"}]}");
                Answered();
                var tracked = env.Server.State.Data["notificationsTracked"].AsArray().Single();
                Assert.Equal("n_energy", (string)tracked["clicked"]);
                Assert.Equal("n_energy,n_ret1", (string)tracked["ids"]);
                Assert.False(Singleton<Notifications.NotificationsManager>.instance.hasReceivedData);
            }
        }

        [Fact]
        public void VideoRecordingWithoutARecorderRemovesItselfAndItsButton()
        {
            using (LoggedIn())
            {
                var controller = Make<VideoRecordingController>("VideoRecording");
                controller.videoRecButton.controller = controller;
                // The device's recorder prefab: nothing on this machine records.
                controller.androidRecorderPrefab = Child("AndroidRecorder", null);
                controller.androidRecorderPrefab.SetActive(false);
                controller.topPanelRecordingSign.SetActive(true);
                var button = controller.videoRecButton.gameObject;
                controller.Init(Singleton<ShowLogic.TVShow>.instance.GetPresenter().GetMSPresenter());
                Assert.False(controller.isSupported);
                Assert.False(controller.topPanelRecordingSign.activeSelf);
                EngineLoop.Step();
                Assert.True(controller == null);
                Assert.True(button == null);
            }
        }

        [Fact]
        public void SupportFormSendsATicketAndRateUsSendsTheAnswer()
        {
            using (var env = LoggedIn())
            {
                Send(new RequestFormat(RequestBehaviour.Requests.getParameters));
                var form = Make<SupportWindowContent>("SupportWindow");
                form.UpdateContent(null);
                form.messageInput.value = "";
                form.SendToSupport();
                Assert.True(form.errorLabel.gameObject.activeSelf);

                form.messageInput.value = "The show froze";
                form.emailInput.gameObject.SetActive(false);
                form.SendToSupport();
                Answered();
                var ticket = env.Server.State.Data["supportTickets"].AsArray().Single();
                Assert.Equal("bug", (string)ticket["category"]);
                Assert.Equal("The show froze", (string)ticket["message"]);
                Assert.Equal("", (string)ticket["email"]);
                Assert.Equal("", form.messageInput.value);

                // The server asks for a rating: the window opens; closing it answers "later", and the question stops.
                env.Server.State.Data["rateUs"] = new JsonObject { ["askAt"] = 0 };
                Send(new RequestFormat(RequestBehaviour.Requests.getCurrentUser));
                var rate = Opened<RateUsWindow>(BaseWindow.EType.RateUsWindow);
                rate.OnCloseClick();
                Answered();
                Assert.Equal("later", (string)env.Server.State.Data["rateUs"]["status"]);
                Singleton<WinManager>.instance.Restart();
                Send(new RequestFormat(RequestBehaviour.Requests.getCurrentUser));
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.RateUsWindow));
            }
        }
    }
}
