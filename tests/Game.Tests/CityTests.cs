using System;
using System.Linq;
using System.Reflection;
using FlirtCity.City.TranslateRate;
using UnityEngine;
using UnityEngine.SceneManagement;
using winSystem;
using Xunit;
using Req = RequestBehaviour.Requests;

namespace Game.Tests
{
    /// <summary>
    /// The city (issue 5): going places, the top panel, level up, the control panel and help buttons,
    /// settings and language, the translation rating. A logged-in player (the real RequestBehaviour
    /// against the GameServer stand-in, seed data/city.json); the city scene's objects are built when
    /// the teleporter loads it, as the engine would, and joined as CitySceneLogic joins them.
    /// </summary>
    [Collection("Engine")]
    public class CityTests : IDisposable
    {
        readonly TestEnv mEnv = new TestEnv(createdPlayer: true);
        static CitySceneLogic sCity;
        static TopPanel sTop;

        public CityTests()
        {
            Program.RegisterScenes();
            SceneManager.sceneLoaded -= OnCityScene;
            SceneManager.sceneLoaded += OnCityScene;
        }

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
        static string Str(string tag) { return Singleton<FCLocalization>.instance.GetStr(tag); }

        /// <summary>The logged-in player's data, loaded as the start loads it, then the city.</summary>
        void LoginToCity()
        {
            wm.Restart();
            teleporter.Clear();
            user.Reset();
            if (Singleton<Social.SNManager>.instance.network == null)
                Singleton<Social.SNManager>.instance.InitNetwork(false);
            Send(Req.getParameters);
            Send(Req.getBots);
            Send(Req.getCurrentUser);
            Go("City", SceneData.E_Name.City);
            Assert.NotNull(sCity);
        }

        static void Send(Req req, params object[] par)
        {
            SingletonBehaviour<RequestBehaviour>.instance.Send(req, null, par);
            Settle();
        }

        /// <summary>Runs frames until every sent request has its answer handled.</summary>
        static void Settle()
        {
            EngineLoop.Step();
            bool done = false;
            SingletonBehaviour<RequestBehaviour>.instance.WaitForAllRequestsComplete(() => done = true);
            Assert.True(EngineLoop.RunUntil(() => done, 10f));
            EngineLoop.Step();
        }

        static void Go(string shortcut, SceneData.E_Name scene)
        {
            teleporter.GoByShortcut(shortcut);
            Arrive(scene);
        }

        static void Arrive(SceneData.E_Name scene)
        {
            Assert.True(EngineLoop.RunUntil(() => teleporter.curScene.name == scene && !teleporter.loadingInProgress, 20f), "not in " + scene);
            EngineLoop.Step();
        }

        static T Window<T>(BaseWindow.EType type) where T : BaseWindow
        {
            Assert.True(wm.IsWindowOpened(type), type + " is not open");
            return (T)wm.GetWindow(type);
        }

        /// <summary>The city scene's contents: its logic with the control panel and buff panel, and the top panel.</summary>
        static void OnCityScene(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            if (scene.name != "City") return;
            var root = new GameObject("CityScene");
            root.SetActive(false);
            sCity = Fill(Child(root, "SceneLogic").AddComponent<CitySceneLogic>());
            sCity.energySignForShow.AddComponent<Animation>();
            sCity.signPrefab = Prefab("Sign");
            sTop = TopPanel(root);
            root.SetActive(true);
        }

        /// <summary>The top panel with silver, gold and energy, and the change animations' prefabs.</summary>
        static TopPanel TopPanel(GameObject root)
        {
            var manager = Prefab("TopPanelChangeAnimManager").AddComponent<TopPanelChangeAnimManager>();
            manager.pathAnimationPrefab = Fill(Prefab("Path").AddComponent<TopPanelPathAnimation>());
            manager.pathAnimationPrefab.randDiapasones = new PathRandDiapasones();
            manager.flyLabelPrefab = Fill(Prefab("FlyLabel").AddComponent<TopPanelFlyLabel>());
            manager.flyLabelPrefab.posTweener.to = new Vector3(0, 40, 0);
            Resources.Add("TopPanelChangeAnimManager", manager);

            var panel = Child(root, "TopPanel");
            var table = Child(panel, "Table").AddComponent<TopPanelTable>();
            Fill(Child(table.gameObject, "Silver").AddComponent<TopPanelSilverComponent>());
            Fill(Child(table.gameObject, "Gold").AddComponent<TopPanelGoldComponent>());
            Fill(Child(table.gameObject, "Energy").AddComponent<TopPanelEnergyComponent>());
            var top = panel.AddComponent<TopPanel>();
            top.topLeftTable = table;
            top.narrowTable = Child(panel, "Narrow").AddComponent<TopPanelTable>();
            top.animationParent = Child(panel, "Animations");
            top.eventCamera = Child(panel, "Camera").AddComponent<UICamera>();
            return top;
        }

        static string Shown<T>() where T : TopPanelOneValueComponent
        {
            return sTop.GetComponentInChildren<T>().valueLabel.text;
        }

        [Fact]
        public void CityGoesToEachPlaceThroughTheLoadingSceneAndBack()
        {
            LoginToCity();
            Assert.True(sCity.mainPartFinished);
            var places = new[]
            {
                Tuple.Create("show", SceneData.E_Name.ShowTypeSelect, "ShowTypeSelect"),
                Tuple.Create("home", SceneData.E_Name.House, "House"),
                Tuple.Create("topUsers", SceneData.E_Name.Tops, "Tops"),
                Tuple.Create("work", SceneData.E_Name.OfficeScene, "OfficeScene"),
                Tuple.Create("improveSkill", SceneData.E_Name.TrainingRoom, "TrainingRoom"),
                Tuple.Create("ChooseShop", SceneData.E_Name.ChooseShop, "ChooseShop"),
                Tuple.Create("appearance", SceneData.E_Name.BeautyShop, "BeautyShop"),
                Tuple.Create("BuffShop/gold", SceneData.E_Name.BuffShop, "Bank"),
                Tuple.Create("shop/top", SceneData.E_Name.ClothShop, "ClothShop"),
            };
            LoadingCarRoot car = ResourceSingletonBehaviour<LoadingCarRoot>.instance;
            foreach (var place in places)
            {
                int loads = 0;
                Action started = () => loads++;
                SceneLoader.OnSceneLoaderStarted += started;
                teleporter.GoByShortcut(place.Item1);
                Assert.True(teleporter.loadingInProgress);
                Assert.True(car.gameObject.activeSelf);
                Arrive(place.Item2);
                SceneLoader.OnSceneLoaderStarted -= started;
                Assert.Equal(1, loads);
                Assert.True(sCity == null);
                Assert.Equal(Str("SCENE_NAME_" + place.Item3), car.sceneNameLabel.text);
                Assert.False(car.gameObject.activeSelf);
                Assert.Null(UnityEngine.Object.FindObjectOfType<SceneLoader>());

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
            Assert.Equal("1000", Shown<TopPanelSilverComponent>());
            Assert.Equal("20", Shown<TopPanelGoldComponent>());
            Assert.Equal("10/10", Shown<TopPanelEnergyComponent>());

            mEnv.Server.State.Silver = 1234;
            mEnv.Server.State.Gold = 3;
            Send(Req.getCurrentUser);
            Assert.Equal("1234", Shown<TopPanelSilverComponent>());
            Assert.Equal("3", Shown<TopPanelGoldComponent>());

            // A spend flies its label from where it was made; the counters keep the real value.
            bool done = false;
            TopPanelChangeAnimHelper.AnimMoney(Vector3.zero, -34, -5, () => done = true);
            TopPanelFlyLabel[] labels = sTop.animationParent.GetComponentsInChildren<TopPanelFlyLabel>();
            Assert.Equal(new[] { "-34", "-5" }, labels.Select(l => l.label.text).OrderBy(t => t));
            Assert.True(EngineLoop.RunUntil(() => done, 10f));
            Assert.Empty(sTop.animationParent.GetComponentsInChildren<TopPanelFlyLabel>());
            Assert.Equal("1234", Shown<TopPanelSilverComponent>());
        }

        [Fact]
        public void LevelUpShowsTheLevelsWindowAndItsRewardsFlyIntoTheTopPanel()
        {
            LevelUpWindowPrefab();
            LoginToCity();
            mEnv.Server.State.User["exp"] = 120;
            Send(Req.getCurrentUser);

            var window = Window<LevelUpWindow>(BaseWindow.EType.LevelUp);
            Assert.Equal(2, user.playerData.level);
            Assert.Equal("2", window.levelLabel.text);
            Assert.Equal(new[] { UserResource.EType.Silver, UserResource.EType.Gold, UserResource.EType.MaxEnergy }, window.info.rewards.Select(r => r.type));
            Assert.Equal(3, window.rewardPanel.grid.GetComponentsInChildren<QuestRewardSlot>().Length);
            Assert.Equal("1000", Shown<TopPanelSilverComponent>());

            window.OnOkClick();
            Assert.NotEmpty(sTop.animationParent.GetComponentsInChildren<TopPanelPathAnimation>());
            Settle();
            Assert.Equal(1150, mEnv.Server.State.Silver);
            Assert.Equal(22, mEnv.Server.State.Gold);
            Assert.Equal(11, (int)mEnv.Server.State.User["maxEnergy"]);
            Assert.True(EngineLoop.RunUntil(() => !sTop.animationParent.GetComponentsInChildren<TopPanelPathAnimation>().Any()
                && !sTop.animationParent.GetComponentsInChildren<TopPanelFlyLabel>().Any(), 10f));
            Assert.Equal("1150", Shown<TopPanelSilverComponent>());
            Assert.Equal("22", Shown<TopPanelGoldComponent>());
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.LevelUp));

            // The bonus is paid once; the next answers announce no level again.
            Send(Req.receiveLevelUp, 2);
            Send(Req.getCurrentUser);
            Assert.Equal(1150, mEnv.Server.State.Silver);
            Assert.False(wm.IsWindowOpened(BaseWindow.EType.LevelUp));
        }

        /// <summary>The level-up window's prefab, which the WinManager loads by its type's name.</summary>
        static void LevelUpWindowPrefab()
        {
            var window = Fill(Prefab("LevelUp").AddComponent<LevelUpWindow>());
            window.rewardPanel.slotPrefab = Fill(Prefab("RewardSlot").AddComponent<QuestRewardSlot>());
            Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.LevelUp, window);
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(go);
            return go;
        }

        /// <summary>Gives each empty object field (GameObject, Transform, widget, game behaviour) a child of its own.</summary>
        static T Fill<T>(T component, int depth = 2) where T : Component
        {
            foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if ((f.GetValue(component) as UnityEngine.Object) != null || t.IsAbstract) continue;
                if (t == typeof(GameObject))
                    f.SetValue(component, Child(component.gameObject, f.Name));
                else if (t == typeof(Transform))
                    f.SetValue(component, Child(component.gameObject, f.Name).transform);
                else if (typeof(Component).IsAssignableFrom(t) && depth > 0)
                {
                    Component added = Child(component.gameObject, f.Name).AddComponent(t);
                    f.SetValue(component, added);
                    if (t.Assembly == typeof(User).Assembly)
                        Fill(added, depth - 1);
                }
            }
            return component;
        }
    }
}
