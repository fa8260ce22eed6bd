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

        static TestEnv LoggedIn()
        {
            var env = new TestEnv(createdPlayer: true);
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
                    if (f.GetValue(c) as UnityEngine.Object != null || f.FieldType.IsAbstract || f.FieldType.IsArray) continue;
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
                // The shop and the sprite collections, as the start leaves them.
                Send(new RequestFormat(RequestBehaviour.Requests.getShop));
                bool icons = false;
                CollectionManager.Init(() => icons = true);
                Assert.True(EngineLoop.RunUntil(() => icons, 5f));
                var window = Make<WinShowWindow>("WinShowWindow");
                window.gameObject.SetActive(false);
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
    }
}
