// The start: plays the engine's part for the start scene. It creates the objects the scene holds
// (StartSceneBehavior with the sections its fields name, the loading slider, the first-session dialog
// and the prefabs the code loads by name), runs the frame loop and prints the log, until the first
// screen waits for a tap.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using winSystem;

public static class Program
{
	public static int Main(string[] args)
	{
		float maxSeconds = args.Length > 0 ? float.Parse(args[0]) : 120f;
		RegisterScenes();
		Communication.RequestURL.OnInitComplete += () => Debug.Log("[Host] game server: " + Communication.RequestURL.serverURL);
		Singleton<GameModel>.instance.OnGameReadyToStart += () => Debug.Log("[Host] data and texts (" + Singleton<FCLocalization>.instance.loadedLocale
			+ ") loaded; device state " + FirstSessionData.GetCurrentState() + " chooses the login path");
		Singleton<WinManager>.instance.OnWindowOpened += type => Debug.Log("[Host] window opened: " + type);
		GameEventsDispatcher.OnUserLoginIn += real => Debug.Log("[Host] logged in: " + Singleton<Social.SNManager>.instance.network.name);
		StartSceneBehavior start = CreateStartScene();
		bool waiting = EngineLoop.RunUntil(() => WaitingScreen(start) != null, maxSeconds);
		var dialog = Singleton<WinManager>.instance.GetActiveWindow() as FirstSessionDialog;
		Debug.Log(waiting ? "[Host] the first screen waits for a tap: " + WaitingScreen(start) + (dialog != null ? " \"" + dialog.messageLabel.text + "\"" : "")
			: "[Host] no screen waits for a tap after " + maxSeconds + " s");
		return waiting ? 0 : 1;
	}

	/// <summary>Registers the prefabs and scene contents the code asks for, then loads the start scene.</summary>
	public static StartSceneBehavior StartGame()
	{
		RegisterScenes();
		return CreateStartScene();
	}

	/// <summary>The prefabs the code loads by name and the contents of the scenes it loads (a restart reloads GameStart).</summary>
	public static void RegisterScenes()
	{
		RegisterPrefabs();
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	/// <summary>The start scene as the engine loads it: the behaviour gets its fields before Awake.</summary>
	public static StartSceneBehavior CreateStartScene()
	{
		var scene = new GameObject("StartScene");
		scene.SetActive(false);
		StartSceneBehavior start = scene.AddComponent<StartSceneBehavior>();
		start.loadingSection = Child(scene, "LoadingSection");
		start.loginToFBSection = Child(scene, "LoginSection");
		start.loadingBackground = Child(scene, "LoadingBackground");
		start.initLoadingView = Child(scene, "InitLoadingView");
		start.cityViewPrefab = CityViewPrefab();
		start.loadingProgress = Child(start.loadingSection, "LoadingSlider").AddComponent<UISlider>();
		start.loginToFBSection.SetActive(false);
		FirstSessionDialog(scene);
		scene.SetActive(true);
		return start;
	}

	/// <summary>The first-session dialog the start and character creation scenes hold, registered with the WinManager.</summary>
	static void FirstSessionDialog(GameObject scene)
	{
		var dialog = Child(scene, "FirstSessionDialog").AddComponent<FirstSessionDialog>();
		dialog.messageLabel = Child(dialog.gameObject, "Message").AddComponent<UILabel>();
		dialog.buttonsView = Child(dialog.gameObject, "Buttons");
		dialog.notNowButton = Child(dialog.gameObject, "NotNow");
		dialog.chooseAvatarView = Child(dialog.gameObject, "ChooseAvatar");
		dialog.extendedView = Child(dialog.gameObject, "Extended");
		dialog.loadingView = Child(dialog.gameObject, "Loading");
		Singleton<WinManager>.instance.RegisterWindow(dialog);
	}

	/// <summary>The screen that waits for a tap, if any: the login buttons or an open window.</summary>
	public static string WaitingScreen(StartSceneBehavior start)
	{
		if (start && start.loginToFBSection.activeInHierarchy) return "login buttons";
		BaseWindow window = Singleton<WinManager>.instance.GetActiveWindow();
		return window != null ? window.windowType.ToString() : null;
	}

	public static void RegisterPrefabs()
	{
		var statistics = Prefab("StatisticsManager").AddComponent<StatisticsManager>();
		statistics.googleAnalytics = statistics.gameObject.AddComponent<GoogleAnalyticsV3>();
		statistics.flurryWrapper = statistics.gameObject.AddComponent<FlurryWrapper>();
		Resources.Add("StatisticsManager", statistics);

		var loading = Prefab("LoadingCarRoot").AddComponent<LoadingCarRoot>();
		loading.car = Child(loading.gameObject, "Car").transform;
		loading.alphaView = Child(loading.gameObject, "Alpha").AddComponent<UIWidget>();
		loading.hintPrefab = Prefab("Hint").transform;
		loading.sceneNameObj = Child(loading.gameObject, "SceneName");
		loading.sceneNameLabel = loading.sceneNameObj.AddComponent<UILabel>();
		Resources.Add("LoadingCarRoot", loading);

		Resources.Add("TutorialRoot", TutorialRootPrefab());
	}

	/// <summary>The tutorial's view: the guide camera, panel and event handler, with the arrow, message window and hole it adds.</summary>
	static tutorial.TutorialRoot TutorialRootPrefab()
	{
		var root = Prefab("TutorialRoot").AddComponent<tutorial.TutorialRoot>();
		root.Root = root.gameObject.AddComponent<NGUIUtilScalableUIRoot>();
		var camera = Child(root.gameObject, "Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		root.ViewCamera = camera.AddComponent<guidance.GuideCamera>();
		root.Panel = Child(root.gameObject, "Panel").AddComponent<UIPanel>();
		root.EventHandler = root.gameObject.AddComponent<guidance.GuideEventHandler>();
		root.ArrowPrefab = Prefab("GuideArrow").AddComponent<guidance.GuideArrow>();
		root.ArrowPrefab.alphaTweener = root.ArrowPrefab.gameObject.AddComponent<TweenAlpha>();
		// The window's template sits in the view, next to the anchors it is placed at.
		var window = Child(root.gameObject, "MessageWindow").AddComponent<tutorial.TutorialMessageWindow>();
		window.gameObject.SetActive(false);
		window.textLabel = Child(window.gameObject, "Text").AddComponent<UILabel>();
		window.nextButton = Child(window.gameObject, "Next");
		window.topAnchor = Child(root.gameObject, "Top").transform;
		window.topAnchor.localPosition = new Vector3(0, 250, 0);
		window.centerAnchor = Child(root.gameObject, "Center").transform;
		window.bottomAnchor = Child(root.gameObject, "Bottom").transform;
		window.bottomAnchor.localPosition = new Vector3(0, -250, 0);
		root.WindowPrefab = window;
		root.HolePrefab = Prefab("TutorialHole").AddComponent<tutorial.TutorialHole>();
		root.HolePrefab.ViewPrefab = Prefab("Dim").AddComponent<tutorial.FillSlicedSprite>();
		return root;
	}

	/// <summary>Takes the scene contents away again (a test that wants none).</summary>
	public static void UnregisterScenes()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	/// <summary>The contents of the scenes the code's start path loads.</summary>
	static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
	{
		Debug.Log("[Host] scene loaded: " + scene.name);
		if (scene.name == "GameStart")
			CreateStartScene();
		if (scene.name == "LoadingScene")
			new GameObject("SceneLoader").AddComponent<SceneLoader>();
		if (scene.name == "LoadBundles")
		{
			var go = new GameObject("LoadBundlesScene");
			go.SetActive(false);
			var bundles = go.AddComponent<LoadBundlesScene>();
			bundles.progressBar = Child(go, "Bar").AddComponent<UISlider>();
			bundles.view = Child(go, "View");
			bundles.progressLabel = Child(go, "Label").AddComponent<UILabel>();
			go.SetActive(true);
		}
		if (scene.name == "CharacterCreation")
		{
			var go = new GameObject("CharacterCreationScene");
			go.SetActive(false);
			var logic = go.AddComponent<CharacterCreationSceneLogic>();
			logic.viewBlocker = Child(go, "ViewBlocker");
			logic.cityViewPrefab = CityViewPrefab();
			var view = Child(go, "NewPlayerView");
			view.SetActive(false);
			logic.newPlayerView = view.AddComponent<NewPlayerView>();
			logic.newPlayerView.botDrawerContainer = Child(view, "Drawer");
			var drawer = Prefab("PlayerBotDrawer").AddComponent<botDrawerSystem.PlayerBotDrawer>();
			drawer.slotPrefab = Prefab("Slot");
			BlankSprite(drawer.slotPrefab);
			logic.newPlayerView.botDrawerPrefab = drawer;
			logic.newPlayerView.backSprite = BlankSprite(Child(view, "Back"));
			FirstSessionDialog(go);
			view.SetActive(true);
			go.SetActive(true);
		}
	}

	/// <summary>The city backdrop the first session and character creation show: a scroller tagged for FirstSessionCityView.</summary>
	static GameObject CityViewPrefab()
	{
		var city = new GameObject("FirstSessionCityView");
		var scroller = Child(city, "Scroller");
		scroller.tag = "CameraScroller";
		var camera = Child(city, "Camera");
		camera.AddComponent<UICamera>();
		scroller.AddComponent<CameraScroller>().movableCamera = camera.AddComponent<MovingCamera>();
		return city;
	}

	/// <summary>A sprite as a prefab holds it: on a collection whose one sprite is blank (missing art).</summary>
	public static tk2dSprite BlankSprite(GameObject go)
	{
		var collection = Prefab("BlankCollection").AddComponent<tk2dSpriteCollectionData>();
		collection.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "blank", material = new Material(Shader.Find("tk2d/BlendVertexColor")) } };
		var sprite = go.AddComponent<tk2dSprite>();
		sprite.Collection = collection;
		return sprite;
	}

	/// <summary>An asset the code instantiates: inactive, and not ended by scene loads.</summary>
	static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(go);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
