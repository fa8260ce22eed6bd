using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using FlirtCity.Tops.Game;
using FlirtCity.Tops.Interface;
using FlirtCity.Tops.Interface.Award;
using FlirtCity.Tops.Logic;
using UnityEngine;
using winSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Achievements, daily bonus, wheel of fortune, office works, tops, news and virals (issue 11):
    /// the real RequestBehaviour against the GameServer stand-in (data/progress.json), the panels and
    /// windows built as the scenes hold them, driven by the engine stand-in's frame loop.
    /// </summary>
    [Collection("Engine")]
    public class ProgressTests : System.IDisposable
    {
        public void Dispose()
        {
            Singleton<WinManager>.instance.Restart();
        }

        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }
        static User Me { get { return Singleton<User>.instance; } }

        static void Send(RequestBehaviour.Requests req, params object[] par)
        {
            Requests.Send(req, null, par);
            Assert.True(EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f), "no answer to " + req);
            EngineLoop.Step();
        }

        /// <summary>
        /// A singleton that sets its reply handlers on the RequestBehaviour is made again, since the
        /// engine reset made a new RequestBehaviour (the game makes both once).
        /// </summary>
        static T Fresh<T>() where T : class, new()
        {
            typeof(Singleton<T>).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Singleton<T>.instance;
        }

        /// <summary>Sets a singleton's reply handler again on the new RequestBehaviour (for one whose constructor also subscribes to statics).</summary>
        static void Rebind(object owner, RequestBehaviour.Requests req, string method)
        {
            var m = owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
            Requests.SetHandler(req, (RequestBehaviour.RequestHandler)System.Delegate.CreateDelegate(typeof(RequestBehaviour.RequestHandler), owner, m));
        }

        /// <summary>A logged-in player: the user record (with its events) parsed as the program does.</summary>
        static TestEnv LoggedIn(int level = 1)
        {
            var env = new TestEnv(createdPlayer: true);
            env.Server.State.User["level"] = level;
            Singleton<WinManager>.instance.Restart();
            Me.Reset();
            Singleton<Office>.instance.Reset();
            Singleton<DailyBonus>.instance.Reset();
            Fresh<WheelData>();
            Fresh<TGDataManager>();
            Rebind(Singleton<ViralsInfo>.instance, RequestBehaviour.Requests.getViral, "OnFillViralInfo");
            Send(RequestBehaviour.Requests.getCurrentUser);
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

        static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>Gives each named field of the component a child of its type (an object, a transform or a component).</summary>
        static T Wire<T>(T c, params string[] fields) where T : Component
        {
            foreach (string name in fields)
            {
                FieldInfo f = c.GetType().GetField(name);
                GameObject child = Child(c.gameObject, name);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? child : f.FieldType == typeof(Transform) ? (object)child.transform : child.AddComponent(f.FieldType));
            }
            return c;
        }

        static int Gain(UserResource prize, UserResource.EType type)
        {
            return prize.type == type ? int.Parse(prize.value) : 0;
        }

        static T Opened<T>(BaseWindow.EType type) where T : BaseWindow
        {
            Assert.True(Singleton<WinManager>.instance.IsWindowOpened(type), type + " is not open");
            return (T)Singleton<WinManager>.instance.GetWindow(type);
        }

        /// <summary>The achievements window prefab: the player's container with its slot prefab (icon, stars, sections).</summary>
        static void AchievementsWindowPrefab()
        {
            var window = Wire(Prefab("Achievements").AddComponent<AchievementsWindow>(), "scrollView", "userSlotContainer", "friendSlotContainer");
            window.userSlotContainer.grid = window.userSlotContainer.gameObject.AddComponent<UIGrid>();
            var slot = Wire(Prefab("Slot").AddComponent<AchievementUserSlot>(), "nameLabel", "descriptionLabel", "iconContainer", "back",
                "progressSection", "rewardSection", "rewardButton", "finishedSection", "progressLabel", "ProgressBar", "rewardElement",
                "rewardAmmoLabel", "rewardIcon", "animator", "shineSprite", "timer", "fxManager");
            slot.timer.timerLabel = slot.timer.gameObject.AddComponent<UILabel>();
            slot.timer.gameObject.SetActive(false);
            Wire(slot.fxManager, "passiveFxRoot", "passiveFxPrefab");
            slot.iconPrefab = Wire(Prefab("AchievementIcon").AddComponent<AchievementIconView>(), "iconSprite", "starsContainer");
            slot.iconPrefab.starPrefab = Wire(Prefab("Star").AddComponent<AchievementStar>(), "fxAnimation", "fxRoot", "fxPrefab");
            window.userSlotContainer.prefab = slot;
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.Achievements, window);
        }

        /// <summary>The achievements from the server in the player's achievements window: its slots in order.</summary>
        static AchievementUserSlot[] OpenAchievements()
        {
            Send(RequestBehaviour.Requests.getAchivements);
            bool icons = false;
            CollectionManager.Init(() => icons = true);
            Assert.True(EngineLoop.RunUntil(() => icons, 10f));
            AchievementsWindowPrefab();
            Singleton<WinManager>.instance.ShowWindow(new AchievementsInfo(Me.playerData, true));
            EngineLoop.RunUntil(() => false, 2f);
            var window = Opened<AchievementsWindow>(BaseWindow.EType.Achievements);
            return window.userSlotContainer.grid.GetComponentsInChildren<AchievementUserSlot>();
        }

        static void Click(System.Action click)
        {
            click();
            EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f);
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
                Assert.True(slots[0].rewardSection.activeSelf);
                Assert.Equal("200", slots[0].rewardAmmoLabel.text);
                Assert.Equal("2/3", slots[1].progressLabel.text);
                // The icon shows the stars before the waiting reward; taking it lights the next one.
                System.Func<int> stars = () => slots[0].iconContainer.GetComponentsInChildren<AchievementStar>(true).Count(s => s.fxRoot.activeSelf);
                Assert.Equal(1, stars());

                int silver = env.Server.State.Silver;
                Click(slots[0].GetReward);
                Click(slots[0].GetReward);
                Assert.Single(env.Server.Game.Received, "receiveAchievementBonus");
                Assert.Equal(silver + 200, env.Server.State.Silver);
                Assert.Equal(silver + 200, Me.coin);
                Assert.True(slots[0].progressSection.activeSelf);
                Assert.Equal("35/60", slots[0].progressLabel.text);
                Assert.Equal(2, stars());
            }
        }

        [Fact]
        public void DailyBonusIsShownReceivedOnceAndTheNextDayGivesTheNextReward()
        {
            using (var env = LoggedIn())
            {
                Send(RequestBehaviour.Requests.getParameters);
                DailyBonus bonus = Singleton<DailyBonus>.instance;
                Assert.Equal(0, bonus.days);
                Assert.True(bonus.isCompleted);
                var slot = Wire(new GameObject("Day").AddComponent<DailyBonusSlot>(), "backSprite", "arrowSprite", "dayLanguagelabel", "ticketsLabel", "goldLabel", "sunLight", "doneCheck");
                slot.UpdateView(bonus.days, true, false);
                Assert.Equal("+5", slot.ticketsLabel.text);

                int tickets = Me.tickets;
                Send(RequestBehaviour.Requests.receiveDailyBonus);
                Assert.Equal(tickets + 5, Me.tickets);
                Assert.False(bonus.isCompleted);
                Assert.Equal(1, bonus.days);
                slot.UpdateView(bonus.days, true, false);
                Assert.Equal("+10", slot.ticketsLabel.text);
                // A second take the same day is refused.
                Send(RequestBehaviour.Requests.receiveDailyBonus);
                Assert.Equal(tickets + 5, (int)env.Server.State.User["tickets"]);

                // The next day (the server's last take moved back a day) pays the second day's bonus.
                var daily = env.Server.State.Data["dailyBonus"];
                daily["takenDay"] = (long)daily["takenDay"] - 1;
                Send(RequestBehaviour.Requests.getCurrentUser);
                Assert.True(bonus.isCompleted);
                Send(RequestBehaviour.Requests.receiveDailyBonus);
                Assert.Equal(tickets + 15, Me.tickets);
            }
        }

        /// <summary>The wheel: 8 sector slots under a WheelSectors turned by a WheelRotation, and a pawl over it.</summary>
        static WheelSectors Wheel(out WheelRotation rotation, out WheelPawl pawl)
        {
            var go = new GameObject("Wheel");
            var sectors = go.AddComponent<WheelSectors>();
            sectors.SectorNum = 8;
            for (int i = 0; i < 8; i++)
                Wire(Add<WheelOfFortuneSlot>(go, "Sector" + i), "icon", "ammoLabel", "iconHolder", "jackpotIconPrefab", "spinTicketsIconPrefab");
            sectors.slotFxManager = new GameObject("Fx").AddComponent<WOFSlotFXManager>();
            rotation = go.AddComponent<WheelRotation>();
            rotation.AccelerationTime = rotation.RotationTime = rotation.StopTime = 0.5f;
            rotation.RotationSpeed = 360f;
            pawl = Prefab("Pawl").AddComponent<WheelPawl>();
            pawl.Sectors = sectors;
            pawl.Start = new WheelPawl.RotationPoint { WheelAngle = 0f, StickerAngle = 0f };
            pawl.End = new WheelPawl.RotationPoint { WheelAngle = 20f, StickerAngle = 30f };
            pawl.gameObject.SetActive(true);
            return sectors;
        }

        [Fact]
        public void WheelSpinTurnsToTheServersSectorAndCreditsItAndSpinsCostTheirPrice()
        {
            using (var env = LoggedIn())
            {
                Send(RequestBehaviour.Requests.getWheelContent);
                WheelRotation rotation;
                WheelPawl pawl;
                WheelSectors sectors = Wheel(out rotation, out pawl);
                sectors.UpdateSectors();
                var slots = sectors.GetComponentsInChildren<WheelOfFortuneSlot>();
                Assert.Equal("100", slots[0].ammoLabel.text);
                Assert.Equal("coin_gold_phone", slots[1].icon.spriteName);

                int silver = Me.coin, gold = Me.gold, tickets = Me.tickets;
                Assert.Equal(1, Me.turnCountInWOF);
                Send(RequestBehaviour.Requests.getWheelWinBonusId);
                int win = Singleton<WheelData>.instance.winIndex;
                Assert.InRange(win, 0, 7);

                bool stopped = false;
                float pawlMax = 0f;
                rotation.OnWheelStop = () => stopped = true;
                rotation.SetRandomDeviation(sectors.GetRandomDeviation());
                rotation.BeginRotate(sectors.GetSlotAngle(win));
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    pawlMax = Mathf.Max(pawlMax, pawl.transform.localRotation.eulerAngles.z);
                    return stopped;
                }, 30f));
                Assert.Equal((360f - 45f * win) % 360f, rotation.transform.localRotation.eulerAngles.z, 2);
                Assert.True(pawlMax > 1f, "the pawl never moved");

                // The sector's prize is credited (a jackpot as gold), and the spin is used.
                UserResource prize = Singleton<WheelData>.instance.GetSlotData(win).value.ConvertIntoPrize();
                gold += Gain(prize, UserResource.EType.Gold);
                Assert.Equal(new[] { silver + Gain(prize, UserResource.EType.Silver), gold, tickets + Gain(prize, UserResource.EType.Tickets) }, new[] { Me.coin, Me.gold, Me.tickets });
                int spins = Gain(prize, UserResource.EType.WheelSpins);
                Assert.Equal(spins, Me.turnCountInWOF);

                Send(RequestBehaviour.Requests.buyWheelSpins, 3);
                Assert.Equal(new[] { spins + 3, gold - 6 }, new[] { Me.turnCountInWOF, Me.gold });
            }
        }

        /// <summary>The office scene: one job slot per job with its start and take-the-pay buttons.</summary>
        static OfficeSceneLogic OfficeScene()
        {
            var go = Prefab("Office");
            var office = go.AddComponent<OfficeSceneLogic>();
            office.slots = Enumerable.Range(0, 3).Select(i => Wire(Add<JobSlot>(go, "Job" + i), "startWorkButton", "takeMoneyButton")).ToArray();
            go.SetActive(true);
            EngineLoop.Step();
            return office;
        }

        [Fact]
        public void OfficeWorkStartsRunsIsSpedUpAndPaysOrIsCancelled()
        {
            using (var env = LoggedIn())
            {
                Send(RequestBehaviour.Requests.getWorks);
                Office office = Singleton<Office>.instance;
                OfficeSceneLogic scene = OfficeScene();
                Assert.Equal(new[] { "Waiter", "Model", "Party host" }, scene.slots.Select(s => s.job.name));

                JobSlot waiter = scene.GetFirstWork();
                waiter.OnStartWorkClick();
                EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f);
                Assert.Equal(1, office.activeWorkId);
                Assert.False(waiter.startWorkButton.gameObject.activeSelf);
                int left = office.timeToFinish;
                Assert.InRange(left, 295, 300);
                EngineLoop.RunUntil(() => false, 3f);
                Assert.True(office.timeToFinish < left);

                // Speed-up costs the office's price in gold and makes the work ready.
                int price = office.GetActiveWorkFinishPrice();
                int gold = Me.gold;
                waiter.OnSpeedUpClick();
                EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f);
                EngineLoop.Step();
                Assert.Equal(gold - price, Me.gold);
                Assert.True(office.workIsReady);
                Assert.True(waiter.takeMoneyButton.activeSelf);

                int silver = Me.coin;
                waiter.OnTakeMoneyClick();
                EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f);
                EngineLoop.Step();
                Assert.Equal(silver + 40, Me.coin);
                Assert.False(office.hasActiveWork);

                // A cancelled work ends unpaid.
                scene.slots[1].OnStartWorkClick();
                EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f);
                Assert.Equal(2, office.activeWorkId);
                Send(RequestBehaviour.Requests.workCancel);
                Assert.False(office.hasActiveWork);
                Assert.Null(env.Server.State.Data["activeWork"]);
                Assert.Equal(silver + 40, env.Server.State.Silver);
            }
        }

        static void AwardWindowPrefab()
        {
            var window = Wire(Prefab("TopAward").AddComponent<TIAwardWindow>(), "iconRoot", "iconPrefab", "title", "challengeName",
                "buttonLabel", "rewardRoot", "rewardPrefab", "hasRewardView", "noRewardView", "locObject");
            window.placeValueLabels = new[] { Add<UILabel>(window.gameObject, "Place") };
            window.placeValueTables = new[] { Add<UITable>(window.gameObject, "PlaceTable") };
            window.rewardPrefab.gameObject.SetActive(false);
            window.rewardPrefab.slotPrefab = Wire(Prefab("RewardSlot").AddComponent<QuestRewardSlot>(), "ammoLabel", "iconSprite", "iconHolder", "separatorSprite");
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.TopAwardWindow, window);
        }

        [Fact]
        public void TopsRankTablesShowThePlayersPlaceAndATopRewardIsReceivedThroughItsWindow()
        {
            using (var env = LoggedIn())
            {
                Send(RequestBehaviour.Requests.topsList);
                TLAllData tops = Singleton<TGDataManager>.instance.allData;
                Assert.Equal(new[] { "beauty", "week_show" }, tops.allCategories.Select(c => c.desc.name));
                TLCategoryPair beauty = tops.GetCategoryByPanelIconName("beauty");
                TLCategoryPair challenge = tops.GetCategoryByPanelIconName("show");
                Assert.False(beauty.isChallenge);
                Assert.True(challenge.isChallenge);

                int loaded = 0;
                beauty.OnCategoryLoaded += c => loaded++;
                beauty.LoadCategory(true);
                beauty.LoadCategory(false);
                challenge.LoadCategory(false);
                Assert.True(EngineLoop.RunUntil(() => loaded == 2 && challenge.secondCategory.loaded, 10f));
                Assert.Equal(new[] { 900, 100, 40 }, beauty.firstCategory.players.Select(p => p.ratingValue));
                Assert.Equal(2, beauty.firstCategory.user.place);
                Assert.Equal(1, beauty.secondCategory.user.place);
                Assert.Single(beauty.secondCategory.players);
                Assert.Equal(2, challenge.secondCategory.user.place);
                Assert.Equal(30, challenge.secondCategory.user.rewardValue);

                // The challenge's timer counts its time left.
                var timer = Wire(new GameObject("Timer").AddComponent<TIChallengeTimer>(), "timerView", "timerLabel");
                var desc = (TLChallengeCategoryDesc)challenge.desc;
                timer.SetData(desc, new TGCategoryPresenter());
                Assert.True(timer.timerView.activeSelf);
                Assert.Equal(Singleton<FCLocalization>.instance.LocalizeTime(desc.currentChallengeTime.GetTimeToFinishAsInt(), true), timer.timerLabel.text);

                // A won place comes as an event; its window shows the top and the place, and collecting pays once.
                AwardWindowPrefab();
                env.Server.State.Data["topRewards"] = new JsonArray(new JsonObject { ["top"] = "8", ["place"] = 2, ["reward"] = new JsonObject { ["gold"] = 30 } });
                Send(RequestBehaviour.Requests.getCurrentUser);
                Assert.True(EngineLoop.RunUntil(() => Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.TopAwardWindow), 10f));
                var award = Opened<TIAwardWindow>(BaseWindow.EType.TopAwardWindow);
                Assert.Equal("Show of the week", award.challengeName.text);
                Assert.Equal("2", award.placeValueLabels[0].text);
                Assert.True(award.hasRewardView.activeSelf);
                int gold = Me.gold;
                award.OnCollectButtonClick();
                EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f);
                EngineLoop.Step();
                Assert.Equal(gold + 30, Me.gold);
                Assert.Single(env.Server.Game.Received, "topsReceiveReward");
                EngineLoop.RunUntil(() => false, 2f);
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.TopAwardWindow));
            }
        }

        [Fact]
        public void AchievementRewardsAreTakenOneLevelPerClickInOrderAndTheServerPaysEachOnce()
        {
            using (var env = LoggedIn())
            {
                var entry = env.Server.State.User["achivements"][0];
                entry["progress"] = 70;
                entry["level"] = 3;
                Send(RequestBehaviour.Requests.getCurrentUser);
                AchievementUserSlot slot = OpenAchievements()[0];
                int silver = env.Server.State.Silver, gold = env.Server.State.Gold;
                Assert.Equal("200", slot.rewardAmmoLabel.text);

                // Two levels wait: each click takes the oldest one.
                Click(slot.GetReward);
                Assert.Equal(new[] { silver + 200, gold }, new[] { Me.coin, Me.gold });
                Assert.True(slot.rewardSection.activeSelf);
                Assert.Equal("5", slot.rewardAmmoLabel.text);
                Assert.Equal("coin_gold_phone", slot.rewardIcon.spriteName);
                Click(slot.GetReward);
                Click(slot.GetReward);
                Assert.Equal(new[] { silver + 200, gold + 5 }, new[] { Me.coin, Me.gold });
                Assert.Equal(2, env.Server.Game.Received.Count(r => r == "receiveAchievementBonus"));
                Assert.Equal("70/100", slot.progressLabel.text);

                // A repeated request is refused and pays nothing.
                Send(RequestBehaviour.Requests.receiveAchievementBonus, 1);
                Assert.Equal(new[] { silver + 200, gold + 5 }, new[] { env.Server.State.Silver, env.Server.State.Gold });
            }
        }

        [Fact]
        public void WheelRefusesSpinsAndPurchasesThePlayerCannotPayAndTheRowsLastDayGivesTheDailyWheel()
        {
            using (var env = LoggedIn())
            {
                env.Server.State.User["spinsWheel"] = 0;
                env.Server.State.Gold = 3;
                Send(RequestBehaviour.Requests.getCurrentUser);
                Send(RequestBehaviour.Requests.getWheelWinBonusId);
                Assert.Equal(-1, Singleton<WheelData>.instance.winIndex);
                Send(RequestBehaviour.Requests.buyWheelSpins, 2);
                Assert.Equal(new[] { 0, 3 }, new[] { Me.turnCountInWOF, Me.gold });
                Assert.Equal(3, env.Server.State.Gold);

                // The last day of the daily bonus row: the daily wheel comes with its sectors and its sector drawn.
                env.Server.State.Data["dailyBonus"] = new JsonObject { ["day"] = 5, ["takenDay"] = GameServer.PlayerState.Now / 86400 - 1 };
                Send(RequestBehaviour.Requests.receiveDailyBonus);
                WheelData wheel = Singleton<WheelData>.instance;
                int win = (int)env.Server.State.Data["dailyWheel"]["winSector"];
                Assert.Equal(win, wheel.winIndex);
                Assert.Equal(UserResource.EType.Jackpot, wheel.GetSlotData(5).value.type);
                UserResource prize = wheel.GetSlotData(win).value.ConvertIntoPrize();
                int coin = Me.coin, tickets = Me.tickets;
                Send(RequestBehaviour.Requests.receiveDailyBonusWheel);
                Send(RequestBehaviour.Requests.receiveDailyBonusWheel);
                Assert.Equal(new[] { coin + Gain(prize, UserResource.EType.Silver), tickets + Gain(prize, UserResource.EType.Tickets) }, new[] { Me.coin, Me.tickets });
                Assert.Null(env.Server.State.Data["dailyWheel"]);
            }
        }

        [Fact]
        public void OfficeKeepsAnUnfinishedWorkOnEarlyPayAndRestoresTheRunningWorkFromTheUserEvents()
        {
            using (var env = LoggedIn())
            {
                Send(RequestBehaviour.Requests.getWorks);
                OfficeSceneLogic scene = OfficeScene();
                JobSlot model = scene.slots[1];
                model.OnStartWorkClick();
                EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f);
                // A second work can't start while one runs.
                scene.slots[0].OnStartWorkClick();
                Assert.Single(env.Server.Game.Received, "workStart");

                Office office = Singleton<Office>.instance;
                int silver = Me.coin;
                Send(RequestBehaviour.Requests.receiveWorkBonus, 2);
                Assert.Equal(2, office.activeWorkId);
                Assert.InRange(office.timeToFinish, 3590, 3600);
                Assert.Equal(silver, Me.coin);
                Assert.False(model.takeMoneyButton.activeSelf);

                // After a restart the running work comes back from the user record's events.
                office.Reset();
                Assert.False(office.hasActiveWork);
                Send(RequestBehaviour.Requests.getCurrentUser);
                Assert.Equal(2, office.activeWorkId);
                Assert.InRange(office.timeToFinish, 3590, 3600);

                // A work above the player's level is refused by the server.
                env.Server.State.Data.Remove("activeWork");
                Send(RequestBehaviour.Requests.workStart, 3);
                Assert.Null(env.Server.State.Data["activeWork"]);
            }
        }

        [Fact]
        public void TopRewardEventsRepeatedOrWithoutAPlaceOpenOneAwardAndAnEndedChallengeShowsNoTimer()
        {
            using (var env = LoggedIn())
            {
                Send(RequestBehaviour.Requests.topsList);
                AwardWindowPrefab();
                env.Server.State.Data["topRewards"] = JsonNode.Parse("[{\"top\":\"7\",\"place\":1,\"reward\":{}},{\"top\":\"8\",\"place\":0,\"reward\":{\"gold\":5}}]");
                Send(RequestBehaviour.Requests.getCurrentUser);
                Send(RequestBehaviour.Requests.getCurrentUser);
                Assert.True(EngineLoop.RunUntil(() => Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.TopAwardWindow), 10f));
                Assert.Single(env.Server.Game.Received, "topsGetById");
                var award = Opened<TIAwardWindow>(BaseWindow.EType.TopAwardWindow);
                Assert.Equal("Beauty", award.challengeName.text);
                Assert.True(award.noRewardView.activeSelf);
                award.OnCollectButtonClick();
                EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f);
                Assert.Null(env.Server.State.Data["topRewards"]);
                int gold = env.Server.State.Gold;
                Send(RequestBehaviour.Requests.topsReceiveReward);
                Assert.Equal(gold, env.Server.State.Gold);

                var timer = Wire(new GameObject("Timer").AddComponent<TIChallengeTimer>(), "timerView", "noTimerView", "timerLabel");
                var ended = new TLChallengeCategoryDesc();
                timer.SetData(ended, new TGCategoryPresenter());
                Assert.False(timer.timerView.activeSelf);
                Assert.True(timer.noTimerView.activeSelf);
            }
        }

        [Fact]
        public void ServerNewsShowOnceAViralPostGoesThroughViralsInfoAndAFriendsLevelUpPaysOnce()
        {
            using (var env = LoggedIn(level: 3))
            {
                Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.NewsWindow, Wire(Prefab("News").AddComponent<NewsWindow>(), "titleLabel", "descriptionLabel", "pageLabel"));
                Send(RequestBehaviour.Requests.getNews);
                EngineLoop.Step();
                var news = Opened<NewsWindow>(BaseWindow.EType.NewsWindow);
                Assert.Equal(2, news.pagesCount);
                Assert.Equal("Autumn collection", news.titleLabel.text);
                news.NextPage();
                news.NextPage();
                EngineLoop.RunUntil(() => false, 2f);
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.NewsWindow));
                Send(RequestBehaviour.Requests.getNews);
                EngineLoop.Step();
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.NewsWindow));

                // The viral's post comes from the server and goes to the player's network (the anonymous
                // one can't post); the queue then takes the next, which the server doesn't know.
                Singleton<Social.SNManager>.instance.InitNetwork(false);
                var posted = new System.Collections.Generic.List<bool>();
                Singleton<ViralsInfo>.instance.SendViral(ViralsInfo.E_Viral_Type.new_level, ViralsInfo.E_Viral_Post_Type.PostImageDialog, posted.Add, false);
                Singleton<ViralsInfo>.instance.SendViral(ViralsInfo.E_Viral_Type.achievement, ViralsInfo.E_Viral_Post_Type.PostImageDialog, posted.Add, false);
                Assert.True(EngineLoop.RunUntil(() => posted.Count == 2, 10f));
                Assert.Equal(new[] { false, false }, posted);
                Assert.Equal(2, env.Server.Game.Received.Count(r => r == "getViral"));

                // A friend's level-up pays its bonus once.
                ((JsonArray)env.Server.State.Data["social"]["friends"]["items"]).Add(new JsonObject { ["id"] = 3003, ["first_name"] = "Ola" });
                int silver = Me.coin;
                Send(RequestBehaviour.Requests.receiveFriendUpBonus, "3003");
                Send(RequestBehaviour.Requests.receiveFriendUpBonus, "3003");
                Send(RequestBehaviour.Requests.receiveFriendUpBonus, "4004");
                Assert.Equal(silver + 50, Me.coin);
                Assert.Equal(silver + 50, env.Server.State.Silver);
            }
        }
    }
}
