/*
 * Plays whole game features end to end against the test server. A logged-in player is made by
 * resetting the client singletons and loading the user record, and windows and scene objects are
 * built in code from empty objects whose fields Wire fills. Each step sends a request or calls a
 * button handler, waits for the answer, then checks labels and balances both in the client's User
 * and in the server's state. Click is the single waiting point: it runs an action, waits until the
 * request loader is idle and steps one more frame.
 */
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using FlirtCity.Tops.Game;
using FlirtCity.Tops.Interface;
using FlirtCity.Tops.Interface.Award;
using FlirtCity.Tops.Logic;
using Slots;
using UnityEngine;
using winSystem;
using Xunit;
using Req = RequestBehaviour.Requests;
using Res = UserResource.EType;

namespace Game.Tests
{
    /// <summary>
    /// Achievements, daily bonus, wheel of fortune, office works, tops, news and virals:
    /// the real RequestBehaviour against the GameServer stand-in (data/progress.json), the panels and
    /// windows built as the scenes hold them, driven by the engine stand-in's frame loop.
    /// </summary>
    [Collection("Engine")]
    public class ProgressTests : System.IDisposable
    {
        public void Dispose()
        {
            // Without this, windows opened by one test would stay open or queued in the shared
            // manager for the next test.
            Singleton<WinManager>.instance.Restart();
        }

        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }
        static User Me { get { return Singleton<User>.instance; } }

        /// <summary>
        /// Every request goes through Click, so Send returns only after the answer is parsed; par
        /// is passed on as the request's arguments.
        /// </summary>
        static void Send(Req req, params object[] par)
        {
            Click(() => Requests.Send(req, null, par));
        }

        /// <summary>A singleton that sets reply handlers is made again for the new RequestBehaviour of the engine reset (the game makes both once).</summary>
        static T Fresh<T>() where T : class, new()
        {
            // Setting the private static to null drops the old object, so the instance getter
            // builds a new one bound to the current RequestBehaviour.
            typeof(Singleton<T>).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Singleton<T>.instance;
        }

        /// <summary>Sets a singleton's reply handler again on the new RequestBehaviour (for one whose constructor also subscribes to statics).</summary>
        static void Rebind(object owner, RequestBehaviour.Requests req, string method)
        {
            // The handler is found as a private instance method by name and bound to the existing
            // owner. CreateDelegate throws if that method's signature does not match
            // RequestHandler.
            var m = owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
            Requests.SetHandler(req, (RequestBehaviour.RequestHandler)System.Delegate.CreateDelegate(typeof(RequestBehaviour.RequestHandler), owner, m));
        }

        /// <summary>A logged-in player: the user record (with its events) parsed as the program does.</summary>
        static TestEnv LoggedIn(int level = 1)
        {
            var env = new TestEnv(createdPlayer: true);
            // The level is written into the server's record before getCurrentUser, so the loaded
            // player already has it.
            env.Server.State.User["level"] = level;
            // All of these resets come before getCurrentUser below, so its answer is parsed into
            // fresh objects.
            Singleton<WinManager>.instance.Restart();
            Me.Reset();
            Singleton<Office>.instance.Reset();
            Singleton<DailyBonus>.instance.Reset();
            Fresh<WheelData>();
            Fresh<TGDataManager>();
            Rebind(Singleton<ViralsInfo>.instance, Req.getViral, "OnFillViralInfo");
            // The caller owns the returned TestEnv and disposes of it with using.
            Send(Req.getCurrentUser);
            return env;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // SetParent with false keeps the local transform, so the new child sits at its
            // parent's origin.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            // Kept inactive, like a stored prefab that windows are made from.
            go.SetActive(false);
            return go;
        }

        /// <summary>Gives each named field of the component a child of its type (an object, a transform or a component).</summary>
        static T Wire<T>(T c, params string[] fields) where T : Component
        {
            foreach (string name in fields)
            {
                // Only public instance fields are found; a wrong name gives null, and SetValue
                // then throws.
                FieldInfo f = c.GetType().GetField(name);
                GameObject child = Child(c.gameObject, name);
                // GameObject fields get the child, Transform fields get its transform, and any
                // other field gets a new component of the field's type on the child, so such
                // fields must have component types.
                f.SetValue(c, f.FieldType == typeof(GameObject) ? child : f.FieldType == typeof(Transform) ? (object)child.transform : child.AddComponent(f.FieldType));
            }
            return c;
        }

        static int Gain(UserResource prize, Res type)
        {
            // A prize counts only toward its own resource type: a Gold prize of "5" gives 5 for
            // Gold and 0 for every other type.
            return prize.type == type ? int.Parse(prize.value) : 0;
        }

        static bool IsOpen(BaseWindow.EType type) => Singleton<WinManager>.instance.IsWindowOpened(type);

        static T Opened<T>(BaseWindow.EType type) where T : BaseWindow
        {
            // The failure message names the window type; the cast that follows assumes the window
            // class that belongs to this type.
            Assert.True(IsOpen(type), type + " is not open");
            return (T)Singleton<WinManager>.instance.GetWindow(type);
        }

        /// <summary>The achievements window prefab: the player's container with its slot prefab (icon, stars, sections).</summary>
        static void AchievementsWindowPrefab()
        {
            var window = Wire(Prefab("Achievements").AddComponent<AchievementsWindow>(), "scrollView", "userSlotContainer", "friendSlotContainer");
            // The slot container needs a UIGrid on its own object, and OpenAchievements later
            // reads the slots from it.
            window.userSlotContainer.grid = window.userSlotContainer.gameObject.AddComponent<UIGrid>();
            var slot = Wire(Prefab("Slot").AddComponent<AchievementUserSlot>(), "nameLabel", "descriptionLabel", "iconContainer", "back",
                "progressSection", "rewardSection", "rewardButton", "finishedSection", "progressLabel", "ProgressBar", "rewardElement",
                "rewardAmmoLabel", "rewardIcon", "animator", "shineSprite", "timer", "fxManager");
            // The slot's timer gets a label and starts hidden.
            slot.timer.timerLabel = slot.timer.gameObject.AddComponent<UILabel>();
            slot.timer.gameObject.SetActive(false);
            Wire(slot.fxManager, "passiveFxRoot", "passiveFxPrefab");
            slot.iconPrefab = Wire(Prefab("AchievementIcon").AddComponent<AchievementIconView>(), "iconSprite", "starsContainer");
            slot.iconPrefab.starPrefab = Wire(Prefab("Star").AddComponent<AchievementStar>(), "fxAnimation", "fxRoot", "fxPrefab");
            window.userSlotContainer.prefab = slot;
            // Stored under the manager's windows path plus the enum name, so ShowWindow for this
            // type can load it.
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.Achievements, window);
        }

        /// <summary>The achievements from the server in the player's achievements window: its slots in order.</summary>
        static AchievementUserSlot[] OpenAchievements()
        {
            Send(Req.getAchivements);
            bool icons = false;
            // The collection's icons load asynchronously; the window is built only after they
            // arrive, within ten seconds.
            CollectionManager.Init(() => icons = true);
            Assert.True(EngineLoop.RunUntil(() => icons, 10f));
            AchievementsWindowPrefab();
            Singleton<WinManager>.instance.ShowWindow(new AchievementsInfo(Me.playerData, true));
            // The condition is never true, so this runs two full seconds of frames while the
            // window opens and fills its slots.
            EngineLoop.RunUntil(() => false, 2f);
            var window = Opened<AchievementsWindow>(BaseWindow.EType.Achievements);
            return window.userSlotContainer.grid.GetComponentsInChildren<AchievementUserSlot>();
        }

        /// <summary>A click that sends a request, and its answer parsed.</summary>
        static void Click(System.Action click)
        {
            click();
            // Waits for the loader to go idle, then steps once more so that work the handler
            // leaves for the next frame has also run.
            Assert.True(EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f), "no answer");
            EngineLoop.Step();
        }

        [Fact]
        public void AchievementsPanelListsLevelsAndProgressAndARewardIsReceivedOnce()
        {
            using (var env = LoggedIn())
            {
                AchievementUserSlot[] slots = OpenAchievements();
                // The hidden achievement is not listed; the one with a reward waiting comes first.
                Assert.Equal(new[] { "Stylist", "Showwoman" }, slots.Select(s => s.nameLabel.text));
                // The first slot shows its waiting reward of 200, and the second slot shows its
                // progress of 2 out of 3.
                Assert.True(slots[0].rewardSection.activeSelf);
                Assert.Equal("200", slots[0].rewardAmmoLabel.text);
                Assert.Equal("2/3", slots[1].progressLabel.text);
                // The icon shows the stars before the waiting reward; taking it lights the next one.
                System.Func<int> stars = () => slots[0].iconContainer.GetComponentsInChildren<AchievementStar>(true).Count(s => s.fxRoot.activeSelf);
                Assert.Equal(1, stars());

                int silver = env.Server.State.Silver;
                Click(slots[0].GetReward);
                // The second click finds no waiting reward, so the server is asked only once, and
                // server and client silver each rise by 200 exactly once.
                Click(slots[0].GetReward);
                Assert.Single(env.Server.Game.Received, "receiveAchievementBonus");
                Assert.Equal(new[] { silver + 200, silver + 200 }, new[] { env.Server.State.Silver, Me.coin });
                Assert.True(slots[0].progressSection.activeSelf);
                // The slot moves on to the next level's progress, 35 of 60, and the icon lights a
                // second star.
                Assert.Equal("35/60", slots[0].progressLabel.text);
                Assert.Equal(2, stars());
            }
        }

        [Fact]
        public void AchievementsAskedForAgainWhileClosingShowTheNewData()
        {
            using (var env = LoggedIn())
            {
                OpenAchievements();
                // The second achievement's record is raised to progress 4 at level 2 with 2
                // rewards taken, and the user is then loaded again.
                var progress = env.Server.State.User["achivements"][1];
                progress["progress"] = 4;
                progress["level"] = 2;
                progress["rewarded"] = 2;
                Send(Req.getCurrentUser);
                var window = Opened<AchievementsWindow>(BaseWindow.EType.Achievements);
                // The window is closed and opened again at once, while its close animation runs;
                // the reopened slots must show the new progress 4/5.
                window.Close();
                Singleton<WinManager>.instance.ShowWindow(new AchievementsInfo(Me.playerData, true));
                EngineLoop.RunUntil(() => false, 2f);
                Assert.Equal("4/5", window.userSlotContainer.grid.GetComponentsInChildren<AchievementUserSlot>()[1].progressLabel.text);
            }
        }

        /// <summary>The wheel window's prefab: 8 sector slots under a WheelSectors turned by a WheelRotation, a pawl over it, the spins and the buy section.</summary>
        static void WheelWindowPrefab()
        {
            var window = Wire(Prefab("Wheel").AddComponent<WheelOfFortuneWindow>(), "sectors", "spinsLabel", "buySection", "priceLabel");
            WheelSectors sectors = window.sectors;
            // Eight sectors, so each one spans 360 / 8 = 45 degrees.
            sectors.SectorNum = 8;
            for (int i = 0; i < 8; i++)
                Wire(Add<WheelOfFortuneSlot>(sectors.gameObject, "Sector" + i), "icon", "ammoLabel", "iconHolder", "jackpotIconPrefab", "spinTicketsIconPrefab");
            sectors.slotFxManager = Add<WOFSlotFXManager>(window.gameObject, "Fx");
            window.rotation = sectors.gameObject.AddComponent<WheelRotation>();
            // Phases of half a second and a speed of 360 degrees per second keep each spin within
            // a few seconds of frames.
            window.rotation.AccelerationTime = window.rotation.RotationTime = window.rotation.StopTime = 0.5f;
            window.rotation.RotationSpeed = 360f;
            var pawl = Add<WheelPawl>(window.gameObject, "Pawl");
            pawl.Sectors = sectors;
            // The pawl's start point is at wheel angle 0 and its end point at wheel angle 20, with
            // sticker angles 0 and 30.
            pawl.Start = new WheelPawl.RotationPoint { WheelAngle = 0f, StickerAngle = 0f };
            pawl.End = new WheelPawl.RotationPoint { WheelAngle = 20f, StickerAngle = 30f };
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.WheelOfFortune, window);
        }

        /// <summary>Spins and waits until the wheel has stopped on the sector the server drew; the prize is that sector's.</summary>
        static UserResource SpinToTheDrawnSector(WheelOfFortuneWindow window, System.Func<int> drawn)
        {
            Transform pawl = window.transform.Find("Pawl");
            float pawlMax = 0f;
            // The spin click waits for the server's draw. The largest z angle the pawl reaches is
            // then recorded on every frame while the wheel turns.
            Click(window.OnSpinClick);
            Assert.True(EngineLoop.RunUntil(() =>
            {
                pawlMax = Mathf.Max(pawlMax, pawl.localRotation.eulerAngles.z);
                // Here the wheel counts as stopped once the sectors' shading falls below 1.
                return window.sectors.sectorsShading < 1f;
            }, 30f), "the wheel did not stop");
            TestEnv.Settle();
            // Sector n comes to rest at (360 - 45 n) mod 360 degrees, so sector 0 rests at 0 and
            // sector 3 at 225; the angle is compared to two decimal places.
            Assert.Equal((360f - 45f * drawn()) % 360f, window.rotation.transform.localRotation.eulerAngles.z, 2);
            Assert.True(pawlMax > 1f, "the pawl never moved");
            // The prize is read from the drawn slot's data, so callers can check balances against
            // whatever that sector holds.
            return Singleton<WheelData>.instance.GetSlotData(drawn()).value.ConvertIntoPrize();
        }

        [Fact]
        public void WheelTurnsToTheServersSectorAndCreditsItAndRefusesSpinsAndPurchasesThePlayerCannotPay()
        {
            using (var env = LoggedIn())
            {
                // getParameters supplies the wheel's data. Opening the wheel also sends a request,
                // so it goes through Click.
                Send(Req.getParameters);
                WheelWindowPrefab();
                Click(() => WinHelper.ShowWheelOfFortune(false));
                var window = Opened<WheelOfFortuneWindow>(BaseWindow.EType.WheelOfFortune);
                var slots = window.sectors.GetComponentsInChildren<WheelOfFortuneSlot>();
                Assert.Equal("100", slots[0].ammoLabel.text);
                Assert.Equal("coin_gold_phone", slots[1].icon.spriteName);
                // The player owns one spin, and a spin costs 2 gold.
                Assert.Equal(new[] { "1", "2" }, new[] { window.spinsLabel.text, window.priceLabel.text });

                int silver = Me.coin, gold = Me.gold, tickets = Me.tickets;
                UserResource prize = SpinToTheDrawnSector(window, () => Singleton<WheelData>.instance.winIndex);
                // The sector's prize is credited (a jackpot as gold), and the spin is used.
                gold += Gain(prize, Res.Gold);
                // Each balance rises only by the prize of its own type, so these sums hold
                // whichever sector is drawn.
                Assert.Equal(new[] { silver + Gain(prize, Res.Silver), gold, tickets + Gain(prize, Res.Tickets) }, new[] { Me.coin, Me.gold, Me.tickets });
                // The one owned spin is used up, which leaves only the spins the prize may add.
                Assert.Equal(Gain(prize, Res.WheelSpins).ToString(), window.spinsLabel.text);

                // Without spins nothing is asked; a spin is bought for its gold, not without it.
                env.Server.State.User["spinsWheel"] = 0;
                Send(Req.getCurrentUser);
                // With no spins the click sends nothing, so the draw request is still counted
                // once.
                Click(window.OnSpinClick);
                Assert.Single(env.Server.Game.Received, "getWheelWinBonusId");
                Click(window.OnBuyClick);
                // A purchase gives one spin for 2 gold. With only 1 gold, the next purchase opens
                // NotEnoughMoney instead of asking the server again.
                Assert.Equal(new[] { 1, gold - 2 }, new[] { Me.turnCountInWOF, Me.gold });
                env.Server.State.Gold = 1;
                Send(Req.getCurrentUser);
                Click(window.OnBuyClick);
                Assert.True(IsOpen(BaseWindow.EType.NotEnoughMoney));
                Assert.Single(env.Server.Game.Received, "buyWheelSpins");
            }
        }

        /// <summary>The office scene: one job slot per job with its start and take-the-pay buttons.</summary>
        static OfficeSceneLogic OfficeScene()
        {
            var go = Prefab("Office");
            var office = go.AddComponent<OfficeSceneLogic>();
            office.slots = Enumerable.Range(0, 3).Select(i => Wire(Add<JobSlot>(go, "Job" + i), "startWorkButton", "takeMoneyButton")).ToArray();
            // Activated and stepped once so the scene logic fills its three slots with the jobs
            // loaded by getWorks.
            go.SetActive(true);
            EngineLoop.Step();
            return office;
        }

        [Fact]
        public void OfficeWorkStartsRunsIsSpedUpAndPaysOrIsCancelled()
        {
            using (var env = LoggedIn())
            {
                Send(Req.getWorks);
                Office office = Singleton<Office>.instance;
                OfficeSceneLogic scene = OfficeScene();
                Assert.Equal(new[] { "Waiter", "Model", "Party host" }, scene.slots.Select(s => s.job.name));

                JobSlot waiter = scene.GetFirstWork();
                Click(waiter.OnStartWorkClick);
                Assert.Equal(1, office.activeWorkId);
                Assert.False(waiter.startWorkButton.gameObject.activeSelf);
                int left = office.timeToFinish;
                // The waiter work lasts up to 300 seconds; the range allows for the seconds spent
                // waiting for the answer.
                Assert.InRange(left, 295, 300);
                EngineLoop.RunUntil(() => false, 3f);
                // Three seconds of frames lower the time left.
                Assert.True(office.timeToFinish < left);

                // Speed-up costs the office's price in gold and makes the work ready.
                int price = office.GetActiveWorkFinishPrice();
                int gold = Me.gold;
                Click(waiter.OnSpeedUpClick);
                Assert.Equal(gold - price, Me.gold);
                Assert.True(office.workIsReady);
                // The finished work offers its pay through the take-money button.
                Assert.True(waiter.takeMoneyButton.activeSelf);

                int silver = Me.coin;
                Click(waiter.OnTakeMoneyClick);
                // Taking the pay adds 40 silver and ends the work.
                Assert.Equal(silver + 40, Me.coin);
                Assert.False(office.hasActiveWork);

                // A cancelled work ends unpaid.
                Click(scene.slots[1].OnStartWorkClick);
                Assert.Equal(2, office.activeWorkId);
                // Cancelled by request: the server drops activeWork and keeps the silver it had,
                // so the second work pays nothing.
                Send(Req.workCancel);
                Assert.False(office.hasActiveWork);
                Assert.Null(env.Server.State.Data["activeWork"]);
                Assert.Equal(silver + 40, env.Server.State.Silver);
            }
        }

        static void AwardWindowPrefab()
        {
            var window = Wire(Prefab("TopAward").AddComponent<TIAwardWindow>(), "iconRoot", "iconPrefab", "title", "challengeName",
                "buttonLabel", "rewardRoot", "rewardPrefab", "hasRewardView", "noRewardView", "locObject");
            // The award window reads one place label and one place table.
            window.placeValueLabels = new[] { Add<UILabel>(window.gameObject, "Place") };
            window.placeValueTables = new[] { Add<UITable>(window.gameObject, "PlaceTable") };
            window.rewardPrefab.gameObject.SetActive(false);
            window.rewardPrefab.slotPrefab = Wire(Prefab("RewardSlot").AddComponent<QuestRewardSlot>(), "ammoLabel", "iconSprite", "iconHolder", "separatorSprite");
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.TopAwardWindow, window);
        }

        /// <summary>The tops scene's window: tab icons, the two-table toggle, and the slots list of rank lines.</summary>
        static TIMainWindow TopsWindow()
        {
            // A scene window, not a resource: it is built active, and the test sets it up through
            // Init.
            var w = Wire(new GameObject("Tops").AddComponent<TIMainWindow>(), "loadingPointsPrefab", "loadingPointsParent", "tabParent", "title",
                "toggleController", "allScrollView", "slotsController", "visitButton", "playerBotDrawer", "locObject");
            w.tabsPanelPrefab = Wire(Prefab("Tabs").AddComponent<TabPanel>(), "scrollPanel", "cursorTweener");
            w.tabsPanelPrefab.IconsScale = 1f;
            w.tabsIconsPrefab = Prefab("Icons").AddComponent<UIGrid>();
            w.tabsIconsPrefab.gameObject.AddComponent<TITabIcons>().iconPrefab = Wire(Prefab("Tab").AddComponent<TITabIcon>(), "iconSprite");
            TISlotsController slots = w.slotsController;
            slots.mPanel = Add<UIPanel>(slots.gameObject, "Panel");
            slots.mScroll = slots.mPanel.gameObject.AddComponent<UIScrollView>();
            var grid = Add<OneGridSlotsContainer>(slots.mPanel.gameObject, "Grid");
            grid.grid = grid.gameObject.AddComponent<UIGrid>();
            slots.slotsContainer = grid;
            slots.slotPrefab = Prefab("Slot").AddComponent<BaseNGUISlot>();
            slots.slotPrefab.gameObject.AddComponent<UIWidget>();
            var line = Wire(Prefab("Line").AddComponent<TISlotContent>(), "placeLabel", "placeDeltaUpView", "placeDeltaUpLabel", "placeDeltaDownView",
                "placeDeltaDownLabel", "placeDeltaSameView", "photoParentNoInRating", "photoParentUsual", "playerPhoto", "playerName", "ratingIconsParent",
                "ratingIconsPrefab", "ratingValue", "ratingActiveView", "ratingEmptyView", "rewardView", "rewardValue", "rewardEmptyView", "selectedView",
                "userSlotBack", "nonUserSlotBack", "inRatingView", "noInRatingView");
            line.placeFirstIcons = new GameObject[0];
            slots.slotContentPrefab = line;
            slots.contentBank = Child(slots.gameObject, "Bank");
            // Ten visible rows of one slot each.
            slots.visibleRowsCount = 10;
            slots.slotsInRow = 1;
            return w;
        }

        /// <summary>The lines the window shows: "place:rating[:me][:reward]".</summary>
        static string[] TopLines(TIMainWindow window)
        {
            // The table counts as loaded once allScrollView shows; the wait fails after ten
            // seconds.
            Assert.True(EngineLoop.RunUntil(() => window.allScrollView.activeSelf, 10f), "the table did not load");
            // Each line reads as place:rating, with :me added on the player's line and :reward
            // when a reward shows; 2:15:me:30 is the player in second place with 15 and a reward
            // of 30.
            return window.slotsController.slotsContainer.GetComponentsInChildren<TISlotContent>().Select(l => l.placeLabel.text + ":" + l.ratingValue.text
                + (l.userSlotBack.activeSelf ? ":me" : "") + (l.rewardView.activeSelf ? ":" + l.rewardValue.text : "")).ToArray();
        }

        [Fact]
        public void TopsRankTablesShowThePlayersPlaceAndATopRewardIsReceivedThroughItsWindow()
        {
            using (var env = LoggedIn())
            {
                Send(Req.topsList);
                TIMainWindow window = TopsWindow();
                // The tops scene opens on the first tab's current table.
                window.Init(Singleton<TGDataManager>.instance.allData, new TGCategoryPresenter(), null, null, true);
                Assert.Equal(new[] { "beauty", "show" }, window.GetComponentsInChildren<TITabIcon>().Select(t => t.iconName));
                // The first tab's table has three places, with the player second on 100.
                Assert.Equal(new[] { "1:900", "2:100:me", "3:40" }, TopLines(window));
                // The second table of a global top is the friends' one, of a challenge the last round.
                window.toggleController.OnSecondToggleClick();
                // The friends' table holds only the player, first on 100.
                Assert.Equal(new[] { "1:100:me" }, TopLines(window));
                window.GetComponentInChildren<TabPanel>().OpenTab(1, true);
                // On the challenge tab's table, first place has 20 with a reward of 50, and the
                // player is second with 15 and a reward of 30.
                Assert.Equal(new[] { "1:20:50", "2:15:me:30" }, TopLines(window));
                TLCategoryPair challenge = Singleton<TGDataManager>.instance.allData.GetCategoryByPanelIconName("show");

                // The challenge's timer counts its time left.
                var timer = Wire(new GameObject("Timer").AddComponent<TIChallengeTimer>(), "timerView", "timerLabel");
                var desc = (TLChallengeCategoryDesc)challenge.desc;
                timer.SetData(desc, new TGCategoryPresenter());
                Assert.True(timer.timerView.activeSelf);
                // The label must match the localized time left in the current challenge round.
                Assert.Equal(Singleton<FCLocalization>.instance.LocalizeTime(desc.currentChallengeTime.GetTimeToFinishAsInt(), true), timer.timerLabel.text);

                // A won place comes as an event; its window shows the top and the place, and collecting pays once.
                AwardWindowPrefab();
                // One top reward, for top 8 at place 2 worth 30 gold, which arrives with the next
                // user load.
                env.Server.State.Data["topRewards"] = new JsonArray(new JsonObject { ["top"] = "8", ["place"] = 2, ["reward"] = new JsonObject { ["gold"] = 30 } });
                Send(Req.getCurrentUser);
                Assert.True(EngineLoop.RunUntil(() => IsOpen(BaseWindow.EType.TopAwardWindow), 10f));
                var award = Opened<TIAwardWindow>(BaseWindow.EType.TopAwardWindow);
                Assert.Equal(new[] { "Show of the week", "2" }, new[] { award.challengeName.text, award.placeValueLabels[0].text });
                Assert.True(award.hasRewardView.activeSelf);
                int gold = Me.gold;
                // Collecting pays 30 gold once and asks the server once, and the window has closed
                // within two seconds.
                Click(award.OnCollectButtonClick);
                Assert.Equal(gold + 30, Me.gold);
                Assert.Single(env.Server.Game.Received, "topsReceiveReward");
                EngineLoop.RunUntil(() => false, 2f);
                Assert.False(IsOpen(BaseWindow.EType.TopAwardWindow));
            }
        }

        [Fact]
        public void AchievementRewardsAreTakenOneLevelPerClickInOrderAndTheServerPaysEachOnce()
        {
            using (var env = LoggedIn())
            {
                var entry = env.Server.State.User["achivements"][0];
                // Progress 70 at level 3 leaves two reward levels waiting.
                entry["progress"] = 70;
                entry["level"] = 3;
                Send(Req.getCurrentUser);
                AchievementUserSlot slot = OpenAchievements()[0];
                int silver = env.Server.State.Silver, gold = env.Server.State.Gold;
                Assert.Equal("200", slot.rewardAmmoLabel.text);

                // Two levels wait: each click takes the oldest one.
                Click(slot.GetReward);
                // The older level's 200 silver comes first; the slot then offers the next reward,
                // 5 gold with the gold icon.
                Assert.Equal(new[] { silver + 200, gold }, new[] { Me.coin, Me.gold });
                Assert.True(slot.rewardSection.activeSelf);
                Assert.Equal("5", slot.rewardAmmoLabel.text);
                Assert.Equal("coin_gold_phone", slot.rewardIcon.spriteName);
                Click(slot.GetReward);
                // Of these two clicks only the first pays its 5 gold, so the server is asked twice
                // in all.
                Click(slot.GetReward);
                Assert.Equal(new[] { silver + 200, gold + 5 }, new[] { Me.coin, Me.gold });
                Assert.Equal(2, env.Server.Game.Received.Count(r => r == "receiveAchievementBonus"));
                Assert.Equal("70/100", slot.progressLabel.text);
            }
        }

        [Fact]
        public void TheRowsLastDailyBonusOpensTheDailyWheelWhichTurnsToItsSectorAndGivesItOnce()
        {
            using (var env = LoggedIn())
            {
                WheelWindowPrefab();
                // Day 5 of the row, last taken the day before: Now / 86400 is today's day number,
                // so this bonus is due today.
                env.Server.State.Data["dailyBonus"] = new JsonObject { ["day"] = 5, ["takenDay"] = GameServer.PlayerState.Now / 86400 - 1 };
                // Taking this bonus opens the wheel for a daily turn, with the buy section hidden.
                Send(Req.receiveDailyBonus);
                var window = Opened<WheelOfFortuneWindow>(BaseWindow.EType.WheelOfFortune);
                Assert.False(window.buySection.activeSelf);
                // The server has already drawn the daily sector.
                int win = (int)env.Server.State.Data["dailyWheel"]["winSector"];
                int coin = Me.coin, gold = Me.gold, tickets = Me.tickets, spins = Me.turnCountInWOF;
                UserResource prize = SpinToTheDrawnSector(window, () => win);
                Assert.Equal(new[] { coin + Gain(prize, Res.Silver), gold + Gain(prize, Res.Gold), tickets + Gain(prize, Res.Tickets), spins + Gain(prize, Res.WheelSpins) },
                    new[] { Me.coin, Me.gold, Me.tickets, Me.turnCountInWOF });
                // Once the prize is given, the server removes the daily wheel, and a second spin
                // click then asks for nothing.
                Assert.Null(env.Server.State.Data["dailyWheel"]);
                // The daily turn is used: a second spin asks nothing.
                Click(window.OnSpinClick);
                Assert.Single(env.Server.Game.Received, "receiveDailyBonusWheel");
                Assert.DoesNotContain("getWheelWinBonusId", env.Server.Game.Received);
            }
        }

        [Fact]
        public void OfficeKeepsAnUnfinishedWorkOnEarlyPayAndRestoresTheRunningWorkFromTheUserEvents()
        {
            using (var env = LoggedIn())
            {
                Send(Req.getWorks);
                OfficeSceneLogic scene = OfficeScene();
                JobSlot model = scene.slots[1];
                Click(model.OnStartWorkClick);
                // A second work can't start while one runs.
                scene.slots[0].OnStartWorkClick();
                // Starting a second work while one runs sends nothing, so workStart is counted
                // once.
                Assert.Single(env.Server.Game.Received, "workStart");

                Office office = Singleton<Office>.instance;
                int silver = Me.coin;
                // Asking for work 2's pay early keeps the work running with its hour left, pays
                // nothing and shows no pay button.
                Send(Req.receiveWorkBonus, 2);
                Assert.Equal(2, office.activeWorkId);
                // The model work lasts up to 3600 seconds; the range allows for the seconds
                // already run.
                Assert.InRange(office.timeToFinish, 3590, 3600);
                Assert.Equal(silver, Me.coin);
                Assert.False(model.takeMoneyButton.activeSelf);

                // After a restart the running work comes back from the user record's events.
                office.Reset();
                Assert.False(office.hasActiveWork);
                // Reset cleared the client's work, and loading the user brings it back from the
                // user's events with the same time left.
                Send(Req.getCurrentUser);
                Assert.Equal(2, office.activeWorkId);
                Assert.InRange(office.timeToFinish, 3590, 3600);

                // A work above the player's level can't be started.
                Send(Req.workCancel);
                // After the cancel and one frame, the level-1 player may start the first job but
                // not the third.
                EngineLoop.Step();
                Assert.Equal(new[] { true, false }, new[] { scene.slots[0].startWorkButton.gameObject.activeSelf, scene.slots[2].startWorkButton.gameObject.activeSelf });
                // The third job's start is refused without any request, so workStart is still
                // counted once.
                scene.slots[2].OnStartWorkClick();
                Assert.False(office.hasActiveWork);
                Assert.Single(env.Server.Game.Received, "workStart");
            }
        }

        [Fact]
        public void TopRewardEventsRepeatedOrWithoutAPlaceOpenOneAwardAndAnEndedChallengeShowsNoTimer()
        {
            using (var env = LoggedIn())
            {
                Send(Req.topsList);
                AwardWindowPrefab();
                // Two rewards: top 7 at place 1 with an empty reward, and top 8 at place 0.
                env.Server.State.Data["topRewards"] = JsonNode.Parse("[{\"top\":\"7\",\"place\":1,\"reward\":{}},{\"top\":\"8\",\"place\":0,\"reward\":{\"gold\":5}}]");
                Send(Req.getCurrentUser);
                // Loading the user twice still opens a single award window, and topsGetById is
                // asked once.
                Send(Req.getCurrentUser);
                Assert.True(EngineLoop.RunUntil(() => IsOpen(BaseWindow.EType.TopAwardWindow), 10f));
                Assert.Single(env.Server.Game.Received, "topsGetById");
                var award = Opened<TIAwardWindow>(BaseWindow.EType.TopAwardWindow);
                // The window shows the place-1 award and its empty reward.
                Assert.Equal("Beauty", award.challengeName.text);
                Assert.True(award.noRewardView.activeSelf);
                Click(award.OnCollectButtonClick);
                // Collecting clears both events from the server state.
                Assert.Null(env.Server.State.Data["topRewards"]);

                var timer = Wire(new GameObject("Timer").AddComponent<TIChallengeTimer>(), "timerView", "noTimerView", "timerLabel");
                // A challenge description with no round set shows the no-timer view.
                timer.SetData(new TLChallengeCategoryDesc(), new TGCategoryPresenter());
                Assert.False(timer.timerView.activeSelf);
                Assert.True(timer.noTimerView.activeSelf);
            }
        }

        [Fact]
        public void ServerNewsShowOnceAViralPostGoesThroughViralsInfoAndAFriendsLevelUpPays()
        {
            using (var env = LoggedIn(level: 3))
            {
                // The news window is registered before getNews, whose answer opens it.
                Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.NewsWindow, Wire(Prefab("News").AddComponent<NewsWindow>(), "titleLabel", "descriptionLabel", "pageLabel"));
                Send(Req.getNews);
                EngineLoop.Step();
                var news = Opened<NewsWindow>(BaseWindow.EType.NewsWindow);
                // Two pages; paging past the last one closes the window, and a second getNews
                // shows nothing.
                Assert.Equal(2, news.pagesCount);
                Assert.Equal("Autumn collection", news.titleLabel.text);
                news.NextPage();
                news.NextPage();
                EngineLoop.RunUntil(() => false, 2f);
                Assert.False(IsOpen(BaseWindow.EType.NewsWindow));
                Send(Req.getNews);
                EngineLoop.Step();
                Assert.False(IsOpen(BaseWindow.EType.NewsWindow));

                // The viral's post comes from the server and goes to the player's network (the anonymous
                // one can't post); the queue then takes the next, which the server doesn't know.
                Singleton<Social.SNManager>.instance.InitNetwork(false);
                var posted = new System.Collections.Generic.List<bool>();
                // Both virals are queued at once. Each callback reports false, and each viral asks
                // the server for its post.
                Singleton<ViralsInfo>.instance.SendViral(ViralsInfo.E_Viral_Type.new_level, ViralsInfo.E_Viral_Post_Type.PostImageDialog, posted.Add, false);
                Singleton<ViralsInfo>.instance.SendViral(ViralsInfo.E_Viral_Type.achievement, ViralsInfo.E_Viral_Post_Type.PostImageDialog, posted.Add, false);
                Assert.True(EngineLoop.RunUntil(() => posted.Count == 2, 10f));
                Assert.Equal(new[] { false, false }, posted);
                Assert.Equal(2, env.Server.Game.Received.Count(r => r == "getViral"));

                // A friend's level-up pays its bonus.
                ((JsonArray)env.Server.State.Data["social"]["friends"]["items"]).Add(new JsonObject { ["id"] = 3003, ["first_name"] = "Ola" });
                int silver = Me.coin;
                // Friend 3003 has just been added to the server's friends list; the bonus then
                // adds 50 silver both in the client and on the server.
                Send(Req.receiveFriendUpBonus, "3003");
                Assert.Equal(new[] { silver + 50, silver + 50 }, new[] { Me.coin, env.Server.State.Silver });
            }
        }
    }
}
