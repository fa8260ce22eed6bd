/*
 * Tests the game's start sequence end to end. Each test builds a TestEnv, which gives it a fresh
 * engine and a local GameServer on a free loopback port. The test then restarts the game through
 * Start and steps the engine with EngineLoop.RunUntil until a scene, window or value appears. At
 * the end it checks the UI and also what the server saw: the request names in
 * Server.Game.Received, and the user, data and token in Server.State. The static helpers read the
 * WinManager and SceneTeleporter singletons to find the first-session dialog and to tell when a
 * scene has finished loading. Test parallelization is disabled for the assembly, so PlayerPrefs,
 * singletons and static event handlers are touched by one test at a time; Dispose restarts the
 * game and resets the engine after each test.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using winSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start: the host's start scene against the GameServer stand-in, through the game's
    /// own classes. Each test begins with the game's own restart (GameModel.RestartGame resets the data
    /// containers and reloads GameStart, whose contents the host creates), as after a logout.
    /// </summary>
    [Collection("Engine")]
    public class StartTests : System.IDisposable
    {
        /// <summary>Leaves the game as its restart does (windows, presenters and data reset), without the start scene it reloads.</summary>
        public void Dispose()
        {
            // The game's own restart runs first, while the engine still holds the objects it
            // resets; EngineLoop.Reset then discards whatever that restart left behind.
            GameModel.RestartGame();
            EngineLoop.Reset();
        }

        /// <summary>A returning player is past the tutorial (level 3) and kept its anonymous token on the device.</summary>
        static StartSceneBehavior Start(TestEnv env, bool returningHermit = false)
        {
            // These values are written before RestartGame so that the reloaded start scene sees
            // them. ReturningPlayerLogsIn checks the result: the server ends up holding
            // "anon-returning" as its token and never receives getAnonymousToken.
            if (returningHermit)
            {
                env.Server.State.User["level"] = 3;
                PlayerPrefs.SetInt("isHermit", 1);
                PlayerPrefs.SetString("anonymousToken", "anon-returning");
            }
            // TestEnv unregisters the host's scene contents, so only tests that call Start get a
            // populated start scene.
            Program.RegisterScenes();
            GameModel.RestartGame();
            // The bool from RunUntil is ignored; if no StartSceneBehavior appears within the
            // budget of 1, the method returns null and the test fails where it first uses it.
            EngineLoop.RunUntil(() => Object.FindObjectOfType<StartSceneBehavior>() != null, 1f);
            return Object.FindObjectOfType<StartSceneBehavior>();
        }

        static WinManager Windows { get { return Singleton<WinManager>.instance; } }

        static FirstSessionDialog Dialog()
        {
            // Only meaningful once WaitDialog has returned true; the tests fetch the dialog again
            // after each click instead of keeping a reference.
            return (FirstSessionDialog)Windows.GetWindow(BaseWindow.EType.FirstSessionDialog);
        }

        static bool InScene(string name)
        {
            SceneTeleporter t = Singleton<SceneTeleporter>.instance;
            // Both conditions must hold, so a caller polling this waits for a finished load and
            // not merely for a load that has started.
            return t.IsCurrentScene(new[] { name }) && !t.loadingInProgress;
        }

        /// <summary>
        /// Passed straight to RunUntil as its condition in several tests.
        /// </summary>
        static bool InCity() { return InScene("City"); }

        /// <summary>The player fills the plug-in's mock login screen (IMGUI) with a token and a user id.</summary>
        static void VKMockLogin(string token, string userId)
        {
            // The two strings go into the mock screen's fields in the order given, and the login
            // button then submits them.
            GUILayout.SimulateTyping(token, userId);
            GUILayout.SimulateButtonClick("login");
        }

        /// <summary>The character creation scene, once the teleporter has loaded it: the player takes the look shown.</summary>
        static bool CreateCharacter()
        {
            // Returns false rather than throwing, so callers can wrap the call in Assert.True.
            if (!EngineLoop.RunUntil(() => InScene("CharacterCreation"), 30f)) return false;
            // The tests show what this call sends: createUser for a new player, or
            // setStartUserAppearance for an existing player who is still in the tutorial.
            Object.FindObjectOfType<CharacterCreationSceneLogic>().CreateCharacter();
            return true;
        }

        static bool WaitDialog()
        {
            return EngineLoop.RunUntil(() => Windows.IsWindowOpened(BaseWindow.EType.FirstSessionDialog), 30f);
        }

        [Fact]
        public void StartRunsSettingsSessionDataAndLocalizationBeforeTheFirstScreen()
        {
            using (var env = new TestEnv())
            {
                StartSceneBehavior start = Start(env);
                // These checks run right after Start returns, before any settings have loaded: the
                // loading view is already showing and the slider is still at zero.
                Assert.True(start.initLoadingView.activeSelf);
                Assert.Equal(0f, start.loadingProgress.value);
                Assert.True(WaitDialog());
                Assert.False(start.initLoadingView.activeSelf);
                Assert.Equal("http://play.game-server.example", Communication.RequestURL.serverURL); // the seed's, not the built-in one
                // The first two requests, in order, are the session start and the metadata; the
                // test does not check anything after them.
                List<string> got = env.Server.Game.Received;
                Assert.Equal("startSession", got[0]);
                Assert.Equal("sysMetaInfoMobile", got[1]);
                Assert.False(Singleton<GameModel>.instance.dataManager.isBundlesLoading);
                // The loaded texts must belong to the current locale, which TestEnv set to
                // Russian.
                Assert.Equal(Singleton<LocalizationManager>.instance.currentLocaleObject.id, Singleton<FCLocalization>.instance.loadedLocale);
                Assert.True(Singleton<FCLocalization>.instance.HasStr("ET_SOCIAL_FS_ASK_FOR_LOGIN"));
            }
        }

        /// <summary>A device that writes decimals with a comma (as a Russian one does) reads the server's dot decimals.</summary>
        [Fact]
        public void ACommaDecimalDeviceReadsTheServersSettings()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // ru-RU writes decimals with a comma, so any culture-sensitive parsing of the server's
            // dot decimals would read these values wrongly.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try
            {
                using (var env = new TestEnv(true))
                {
                    // A returning player goes straight to the city, with no dialog to answer along
                    // the way.
                    Start(env, returningHermit: true);
                    Assert.True(EngineLoop.RunUntil(InCity, 30f));
                    Assert.Equal(0.01f, Settings.money2gold);
                    Assert.Equal(0.5f, Settings.itemSellCoeff);
                }
            }
            finally
            {
                // The culture is restored in finally, so a failed assert cannot leave ru-RU in
                // place for later tests.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>The dialogs come before any data: in the current language (English here), from its shipped texts.</summary>
        [Theory]
        [InlineData(false, "No connection to the server. Check your network")]
        [InlineData(true, "The server is under maintenance. Try again later")]
        public void ServerDownOrUnderMaintenanceShowsItsErrorWithRestart(bool maintenance, string text)
        {
            using (var env = new TestEnv())
            {
                // Maintenance is a flag in the server's data, while "no connection" comes from
                // disposing the server so that every request fails.
                if (maintenance) env.Server.State.Data["maintenance"] = true;
                else env.Server.Dispose();
                // Placed after TestEnv, which sets Russian, and before Start, so the error texts
                // come out in English.
                Singleton<LocalizationManager>.instance.SetLocale(SystemLanguage.English);
                StartSceneBehavior start = Start(env);
                Assert.True(EngineLoop.RunUntil(() => Windows.IsWindowOpened(BaseWindow.EType.ModalDialog), 30f));
                // The loading view stays up because the start never got past its first requests.
                Assert.True(start.initLoadingView.activeSelf);
                Assert.False(Windows.IsWindowOpened(BaseWindow.EType.FirstSessionDialog));
                var dialog = (ModalDialog)Windows.GetWindow(BaseWindow.EType.ModalDialog);
                Assert.Equal(text, dialog.textLabel.text);
                Assert.Equal("Restart", dialog.button1.label.text);
                // A condition that is never true makes RunUntil simply step the engine for the
                // whole budget of 1.
                EngineLoop.RunUntil(() => false, 1f);
                dialog.button1.OnClick();
                // Unity's overloaded bool makes !start true once the old object is destroyed, so
                // this waits for a new StartSceneBehavior to replace the old one, meaning the
                // restart reloaded the scene.
                Assert.True(EngineLoop.RunUntil(() => !start && Object.FindObjectOfType<StartSceneBehavior>() != null, 5f));
            }
        }

        [Fact]
        public void NewDeviceTakesAnonymousPathThroughCharacterCreationToCity()
        {
            using (var env = new TestEnv())
            {
                var exceptions = new List<string>();
                // Collects exceptions that the engine reports through its log; the handler is
                // removed before the check, so later logging cannot add to the list.
                Application.LogCallback onLog = (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
                Application.logMessageReceived += onLog;
                Start(env);
                Assert.True(WaitDialog());
                // The message is Russian because TestEnv set the seed player's language.
                Assert.Equal("Войдите через соцсеть: прогресс сохранится и друзья будут рядом", Dialog().messageLabel.text);
                Dialog().OnNotNowClick();
                Assert.True(Dialog().chooseAvatarView.activeSelf);
                Dialog().OnChooseFemaleClick();
                // && short-circuits, so WaitDialog, with its own 30 budget, runs only once the
                // CharacterCreation scene has finished loading.
                Assert.True(EngineLoop.RunUntil(() => InScene("CharacterCreation") && WaitDialog(), 30f));
                Assert.Equal("Создайте свой образ", Dialog().messageLabel.text);
                Assert.True(CreateCharacter());
                // sex false follows from OnChooseFemaleClick; the social test checks that the
                // server stores this as "f".
                Assert.False(Singleton<User>.instance.playerData.sex);
                Assert.True(EngineLoop.RunUntil(InCity, 30f));
                Application.logMessageReceived -= onLog;
                Assert.Empty(exceptions);
                List<string> got = env.Server.Game.Received;
                // The three requests must appear in this order: token, then login, then user
                // creation.
                Assert.True(got.IndexOf("getAnonymousToken") < got.IndexOf("login") && got.IndexOf("login") < got.IndexOf("createUser"));
                Assert.NotEmpty(env.Server.State.User["appearance"].AsArray());
                // The device keeps the token issued for it, which is "anon-" followed by its
                // unique identifier.
                Assert.Equal("anon-" + SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("anonymousToken"));
            }
        }

        /// <summary>The city's office button (named as CitySceneLogic scrolls to it), in the city's UI root.</summary>
        static void OfficeBuilding(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            // sceneLoaded fires for every scene, so every scene except City is ignored.
            if (scene.name != "City") return;
            var ui = new GameObject("UIRoot").AddComponent<NGUIUtilScalableUIRoot>();
            var building = new GameObject("OfficeButton");
            building.transform.SetParent(ui.transform, false);
            building.transform.localPosition = new Vector3(100, -100, 0);
            // The collider gives the button a 100x40 box centred at (100, -100) inside the root;
            // the dimming rectangle checked in the tutorial test is computed from this box.
            building.AddComponent<BoxCollider>().size = new Vector3(100, 40, 1);
        }

        [Fact]
        public void NewPlayerGetsTheMainTutorialInTheCityAndEachStepIsReported()
        {
            using (var env = new TestEnv())
            {
                // Subscribed before Start so the handler is already in place when City loads; the
                // finally block removes it, because a static event would otherwise fire in later
                // tests.
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += OfficeBuilding;
                try
                {
                    Start(env);
                    Assert.True(WaitDialog());
                    Dialog().OnNotNowClick();
                    Dialog().OnChooseFemaleClick();
                    Assert.True(CreateCharacter());
                    Assert.True(EngineLoop.RunUntil(InCity, 30f));
                    // One more step after the city is reached, so the tutorial exists before it is
                    // looked up.
                    EngineLoop.Step();
                    var root = Object.FindObjectOfType<tutorial.TutorialRoot>();
                    var window = root.GetComponentInChildren<tutorial.TutorialMessageWindow>();
                    // true includes inactive objects, which is needed because the hole is still
                    // inactive at the first step.
                    var hole = root.GetComponentInChildren<tutorial.TutorialHole>(true);
                    Assert.Equal("Добро пожаловать в город! Давайте осмотримся", window.textLabel.text);
                    Assert.True(window.nextButton.activeSelf);
                    Assert.False(hole.gameObject.activeSelf);

                    window.OnNext();
                    // Steps the engine for 0.5 so the tutorial can move on to the office step
                    // before it is checked.
                    EngineLoop.RunUntil(() => false, 0.5f);
                    // The office step: the window moves up without its next button, the arrow shows, and the
                    // dimming covers twice the 960x640 root from its corner (-960, 640) less the button's 100x40
                    // box at (100, -100) grown by the expand.
                    Assert.Equal("TUT_GO_TO_WORK", window.data.textKey);
                    Assert.False(window.nextButton.activeSelf);
                    Assert.Equal(root.transform.Find("Top").position, window.transform.position);
                    Assert.True(Object.FindObjectOfType<guidance.GuideArrow>().gameObject.activeInHierarchy);
                    tutorial.FillSlicedSprite dim = Assert.Single(hole.GetComponentsInChildren<tutorial.FillSlicedSprite>());
                    // The numbers follow from the box. Its left edge is 100 - 50 = 50, which is
                    // 1010 from the corner's x of -960; its top is -100 + 20 = -80, which is 720
                    // below the corner's y of 640. Growing the box by 5 on each side gives (1005,
                    // 715) and a size of 110x50.
                    Assert.Equal(new Rect(1005, 715, 110, 50), dim.centerPos);
                    GameObject building = GameObject.Find("OfficeButton");
                    // A press followed by a release is how the tutorial sees a tap on the building
                    // through NGUI's notification.
                    UICamera.Notify(building, "OnPress", true);
                    UICamera.Notify(building, "OnPress", false);
                    // The building's own action.
                    Singleton<SceneTeleporter>.instance.GoByShortcut("work");
                    // Waits for both the office scene and the tutorial's next text, because the
                    // step only changes after the scene has loaded.
                    Assert.True(EngineLoop.RunUntil(() => InScene("OfficeScene") && window.data.textKey == "TUT_OFFICE_JOBS", 30f));
                    window.OnNext();
                    // Settle waits until every request has been answered, so all the step reports
                    // have reached the server before its state is read.
                    TestEnv.Settle();
                    Assert.Null(Object.FindObjectOfType<tutorial.TutorialRoot>());
                    // All four steps are reported, in the order they were shown.
                    Assert.Equal("[\"welcome\",\"office_button\",\"office\",\"office_jobs\"]", env.Server.State.User["tutorialSteps"].ToJsonString());
                }
                finally
                {
                    UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OfficeBuilding;
                }
            }
        }

        [Fact]
        public void ReturningPlayerLogsInWithTheStoredTokenAndReachesCity()
        {
            using (var env = new TestEnv(true))
            {
                StartSceneBehavior start = Start(env, returningHermit: true);
                UISlider slider = start.loadingProgress;
                var values = new List<float>();
                // A value is recorded only when it differs from the last one recorded, so the list
                // holds each distinct stage of the slider exactly once.
                Assert.True(EngineLoop.RunUntil(() => { if (values.Count == 0 || values[values.Count - 1] != slider.value) values.Add(slider.value); return InCity(); }, 30f));
                Assert.Equal(new[] { 0f, 0.2f, 0.5f, 1f }, values);
                List<string> got = env.Server.Game.Received;
                Assert.DoesNotContain("getAnonymousToken", got);
                // The shop is fetched after login and before the current user.
                Assert.True(got.IndexOf("login") < got.IndexOf("getShop") && got.IndexOf("getShop") < got.IndexOf("getCurrentUser"));
                Assert.Equal("anon-returning", env.Server.State.Token);
                Assert.False(Windows.IsWindowOpened(BaseWindow.EType.FirstSessionDialog));
            }
        }

        [Fact]
        public void ReturningPlayerInTheTutorialWhoNeverChoseALookGoesBackToCharacterCreation()
        {
            using (var env = new TestEnv(true))
            {
                Start(env, returningHermit: true);
                // Start only waits for the start scene object to exist, so this change to the
                // server reaches the player before the login reads it.
                env.Server.State.User["level"] = 1; // still in the tutorial
                Assert.True(CreateCharacter());
                Assert.True(EngineLoop.RunUntil(InCity, 30f));
                // An existing player is not created again; only the starting look is sent.
                Assert.DoesNotContain("createUser", env.Server.Game.Received);
                Assert.Contains("setStartUserAppearance", env.Server.Game.Received);
                Assert.True(Singleton<User>.instance.settings.GetBool("user_chose_appearance", false));
            }
        }

        [Fact]
        public void FailedLoginShowsTheLoginButtonsAgain()
        {
            using (var env = new TestEnv(true))
            {
                PlayerPrefs.SetInt("isHermit", 1);
                // The device is banned, so the login fails before any login request is counted.
                env.Server.State.Data["bannedDevices"] = new JsonArray(SystemInfo.deviceUniqueIdentifier);
                StartSceneBehavior start = Start(env);
                Assert.True(EngineLoop.RunUntil(() => start.loginToFBSection.activeSelf, 30f));
                start.LoginToFB();
                // Pressing the button hides the section at once; the next wait expects it to come
                // back, together with an error dialog, once the attempt has failed.
                Assert.False(start.loginToFBSection.activeSelf);
                Assert.True(EngineLoop.RunUntil(() => start.loginToFBSection.activeSelf, 30f));
                Assert.True(Windows.IsWindowOpened(BaseWindow.EType.ModalDialog));
                Assert.DoesNotContain("login", env.Server.Game.Received);
            }
        }

        [Fact]
        public void SocialLoginOnFirstSessionCopiesTheProfileAndReachesCity()
        {
            using (var env = new TestEnv())
            {
                Start(env);
                Assert.True(WaitDialog());
                Dialog().OnLoginClick();
                VKMockLogin("vk-token-1", "1001");
                Assert.True(CreateCharacter());
                // The name and sex are already set on the player right after CreateCharacter,
                // before the city has loaded.
                Assert.Equal("Anna", Singleton<User>.instance.playerData.name);
                Assert.False(Singleton<User>.instance.playerData.sex);
                Assert.True(EngineLoop.RunUntil(InCity, 30f));
                Assert.Equal("vk-token-1", env.Server.State.Token);
                Assert.Equal("f", (string)env.Server.State.User["sex"]);
                // Both the social mode on the manager and the joinedToSocialNetwork preference are
                // set after a social login.
                Assert.True(Singleton<Social.SNManager>.instance.socialNetworkMode);
                Assert.Equal(1, PlayerPrefs.GetInt("joinedToSocialNetwork", 0));
            }
        }

        [Fact]
        public void RefusedSocialTokenEndsInTheInvalidTokenDialogWithRestart()
        {
            using (var env = new TestEnv())
            {
                Start(env);
                Assert.True(WaitDialog());
                Dialog().OnLoginClick();
                VKMockLogin("vk-token-unknown", "1001");
                Assert.True(EngineLoop.RunUntil(() => Windows.IsWindowOpened(BaseWindow.EType.ModalDialog), 30f));
                var dialog = (ModalDialog)Windows.GetWindow(BaseWindow.EType.ModalDialog);
                // The text and button label are Russian, which is the locale TestEnv set.
                Assert.Equal("Чтобы играть, снова войдите в соцсеть", dialog.textLabel.text);
                Assert.Equal("Перезапустить", dialog.button1.label.text);
                // A refused token leaves the server with no token and no user created.
                Assert.Null(env.Server.State.Token);
                Assert.DoesNotContain("createUser", env.Server.Game.Received);
            }
        }

        [Fact]
        public void AnonymousPlayerJoinsAVirginSocialAccount()
        {
            using (var env = new TestEnv(true))
            {
                Start(env, returningHermit: true);
                Assert.True(EngineLoop.RunUntil(InCity, 30f));
                // Connecting starts from the city, after the anonymous login; the same mock screen
                // then takes the social credentials.
                Singleton<SocialConnect>.instance.Connect();
                VKMockLogin("vk-token-1", "1001");
                Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetInt("joinedToSocialNetwork", 0) == 1, 30f));
                // With no socialAccount in the server's data, the social account has no progress
                // of its own, so the join goes through joinToVirginSocialAccount.
                Assert.Contains("joinToVirginSocialAccount", env.Server.Game.Received);
                Assert.Equal("vk-token-1", env.Server.State.Token);
                Assert.True(Singleton<Social.SNManager>.instance.socialNetworkMode);
            }
        }

        static JsonObject SocialProgress()
        {
            // Gives the social account its own level 7 progress, which differs from the anonymous
            // player's level 3, so connecting has to ask which progress to keep.
            return new JsonObject
            {
                ["player_data"] = new JsonObject { ["id"] = "1001", ["level"] = 7, ["moneyGame"] = 500, ["moneyReal"] = 5, ["exp"] = 70 },
                ["social_user"] = new JsonObject { ["last_update_time"] = "1700000000" },
                ["hermit_user"] = new JsonObject { ["last_update_time"] = "1700000500" }
            };
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MergeWindowKeepsTheChosenProgress(bool keepAnonymous)
        {
            using (var env = new TestEnv(true))
            {
                env.Server.State.Data["socialAccount"] = SocialProgress();
                Start(env, returningHermit: true);
                Assert.True(EngineLoop.RunUntil(InCity, 30f));
                Singleton<SocialConnect>.instance.Connect();
                VKMockLogin("vk-token-1", "1001");
                Assert.True(EngineLoop.RunUntil(() => Windows.IsWindowOpened(BaseWindow.EType.MergeAccounts), 30f));
                var window = (MergeAccountsWindow)Windows.GetWindow(BaseWindow.EType.MergeAccounts);
                if (keepAnonymous) window.OnClickAnonymous(); else window.OnClickSocial();
                Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetInt("joinedToSocialNetwork", 0) == 1, 30f));
                // In either case the social account's stored progress is gone from the server's
                // data afterwards.
                Assert.Null(env.Server.State.Data["socialAccount"]);
                // Keeping the anonymous progress leaves the returning player's level 3; choosing
                // the social progress takes level 7 from SocialProgress.
                Assert.Equal(keepAnonymous ? 3 : 7, (int)env.Server.State.User["level"]);
                Assert.Contains(keepAnonymous ? "joinToSocialAccountWithProgress" : "clearHermitProgress", env.Server.Game.Received);
            }
        }

        [Fact]
        public void LogoutRestartsToTheStartScene()
        {
            using (var env = new TestEnv())
            {
                Start(env);
                Assert.True(WaitDialog());
                Dialog().OnLoginClick();
                VKMockLogin("vk-token-1", "1001");
                Assert.True(CreateCharacter());
                Assert.True(EngineLoop.RunUntil(InCity, 30f));
                Singleton<GameModel>.instance.Logout();
                StartSceneBehavior start = null;
                // The assignment inside the condition keeps the StartSceneBehavior that was found,
                // so it can be checked after the wait.
                Assert.True(EngineLoop.RunUntil(() => (start = Object.FindObjectOfType<StartSceneBehavior>()) != null && start.loginToFBSection.activeSelf, 30f));
                Assert.Equal("GameStart", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                // After logout the social session is no longer valid, so the start scene shows its
                // login section again.
                Assert.False(Singleton<Social.SNManager>.instance.network.isSessionValid);
            }
        }
    }
}
