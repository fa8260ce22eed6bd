/*
 * Central game singleton. Its constructor builds all the subsystems, and it then drives start-up.
 * PrepareForLoading runs GameInitLoading, which raises OnGameReadyToStart; StartLoading then runs
 * the login requests, and a successful login sends one batch of data requests. The batch answer
 * either sends a new user to character creation or runs post-login loading, and both paths end in
 * FinishInitialization, which clears login state and moves to the City or LoadBundles scene. The
 * loading slider advances through 0, 0.2, 0.5 and 1.0. RestartGame tears down subscriptions,
 * resets every registered data container and reloads the start scene.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Communication;
using Login;

using Gallator.Utils.System.LowMemory;

using SimpleJSON;
using Social;

using FlirtCity.Tops.Game;

using FlirtCity.City.TranslateRate;

public class GameModel : Singleton<GameModel>, IGetRequestAnswer
{
	//! Потоки, которые мы замещаем другими для лучшже производительности. Метки, используемые для
	//! их управления
	private const string THREAD_PRIORITY_LABEL = "GameModel";

	//! ключ для получения информации о том, что юзер выбирал странный внешний вид во время обучения,
	//! если это произошло - то не отправляем запрос о перезагрузке новичка в самом конце обучения
	private const string KEY_USER_CHOSE_APPEARANCE = "user_chose_appearance";

	// Properties & Variables.
	private UISlider _startLoadingProgress;
	private DataManager mDataManager;
	/// <summary>
	/// Every container in this list gets Reset during RestartGame; AddDataContainer lets other code
	/// join the list.
	/// </summary>
	private List<IDataContainer> _dataContainers;
	private CharacterCreationRequests mCharacterCreationRequests;
	private LoginRequests mLoginRequests;
	private GameInitLoading mInitLoading;
	private ADS.FCAdsManager mAdsManager;

	// Constructors.
	public GameModel()
	{
		// Created before FillDataContainer, which registers it as a data container.
		mAdsManager = new ADS.FCAdsManager();

		// Инициализируем SDK для понижения расхода памяти
		LowMemoryLogic.Init();
		LowMemorySettings.Init();

		RestartErrorKeeper.Init();
		InitCrittercism();

		// The DataManager and the list must exist before FillDataContainer, which adds both the
		// DataManager and the ads manager to the list.
		mDataManager = new DataManager();
		_dataContainers = new List<IDataContainer>();
		FillDataContainer();
		VersionChecker.Check();
		ScreenSettings.Init();
		Settings.Init();
		LogListener.Init();
		Singleton<Office>.instance.Init();
		FCGoogleConversionTracking.Init();
		ResourceSingletonBehaviour<StatisticsManager>.instance.StartTracking();
		Singleton<SNManager>.instance.InitSocialAssets();
		Game.SessionTracker.Init();

		TranslateRatePresenter.Init();

		// Server URL setup starts here; GameInitLoading later either finds it ready or waits for
		// its completion event.
		RequestURL.InitServerURL();
		mInitLoading = new GameInitLoading();
		mInitLoading.OnComplete += OnInitLoadingComplete;
	}

	public static bool gameLoaded { get; private set; }

	public event Action OnGameRestart;
	public event Action OnGameReadyToStart;
	public event Action OnLoginFailed;

	public DataManager dataManager {
		get {
			return mDataManager;
		}
	}

	// Public methods.
	public void AddDataContainer(IDataContainer a_dataContainer)
	{
		_dataContainers.Add(a_dataContainer);
	}

	void HandleLoginFailed()
	{
		OnLoginFailed.Call();
	}

	// Private methods
	private void FillDataContainer()
	{
		_dataContainers.Add(Singleton<VKGroups>.instance);
		_dataContainers.Add(Singleton<PhotoStorage>.instance);
		_dataContainers.Add(mAdsManager);
		_dataContainers.Add(Singleton<Achievements>.instance);
		_dataContainers.Add(Singleton<DailyBonus>.instance);
		_dataContainers.Add(Singleton<Quests>.instance);
		_dataContainers.Add(Singleton<WheelData>.instance);
		_dataContainers.Add(Singleton<Inbox>.instance);
		_dataContainers.Add(Singleton<Office>.instance);
		_dataContainers.Add(Singleton<User>.instance);
		_dataContainers.Add(Singleton<FCNotificationManager>.instance);
		_dataContainers.Add(Singleton<SNManager>.instance);
		_dataContainers.Add(mDataManager);
		_dataContainers.Add(SingletonBehaviour<Bank.BankBehavior>.instance);
		_dataContainers.Add(Singleton<RateUs>.instance);
		_dataContainers.Add(Singleton<SocialConnect>.instance);
		_dataContainers.Add(SingletonBehaviour<RequestBehaviour>.instance);
		_dataContainers.Add(ResourceSingletonBehaviour<SoundsSystem.AudioSystem>.instance);
		_dataContainers.Add(Singleton<CalendarEvent.CEManager>.instance);
		_dataContainers.Add(Singleton<FlirtCity.Tops.Game.TGDataManager>.instance);
	}

	/// <summary>
	/// Must run before StartLoading and the later steps, which write to the slider stored here.
	/// </summary>
	public void PrepareForLoading(UISlider a_startLoadingProgressIn)
	{
		// The raised priority under this label stays in effect until FinishInitialization removes
		// it.
		Singleton<ThreadPriorityWrapper>.instance.SetPriorty(THREAD_PRIORITY_LABEL, ThreadPriority.High);
		_startLoadingProgress = a_startLoadingProgressIn;
		_startLoadingProgress.value = 0.0f;
		mInitLoading.StartLoading(mDataManager);
	}

	void OnInitLoadingComplete()
	{
		OnGameReadyToStart.Call();
	}

	public void StartLoading()
	{
		_startLoadingProgress.value = 0.2f;
		// SetLoginRequests unhooks and disposes any earlier login requests before subscribing to
		// the new one.
		SetLoginRequests(LoginRequests.Create());
		mLoginRequests.Run();
	}

	public void Logout()
	{
		Singleton<SNManager>.instance.network.Logout(RestartGame);
	}

	/// <summary>
	/// Passing null only unhooks and disposes the current instance; FinishInitialization and
	/// RestartGame use it that way.
	/// </summary>
	private void SetLoginRequests(LoginRequests loginRequests)
	{
		if (mLoginRequests != null)
		{
			mLoginRequests.OnLoginComplete -= StartGame;
			mLoginRequests.OnLoginFailed -= HandleLoginFailed;
			mLoginRequests.Dispose();
		}
		mLoginRequests = loginRequests;
		if (mLoginRequests != null)
		{
			mLoginRequests.OnLoginComplete += StartGame;
			mLoginRequests.OnLoginFailed += HandleLoginFailed;
		}
	}

	private void StartGame()
	{
		_startLoadingProgress.value = 0.5f;
		// The crash-reporting username switches from the device id to the player id once login
		// succeeds.
		SetCrittercismUserId();
		OnGameStarted();
	}
	
	void OnGameStarted()
	{
		// All requests go out in one SendSeveral call with this object as the answer handler. For
		// example, an empty installed-friends list means getUsers is left out, and the other
		// requests still go out.
		List<RequestFormat> requests = new List<RequestFormat>();
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getShop, new object[]{ Shop.Instance.version }));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getParameters));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getAchivements));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getWorks));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getNews));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getNewVersion));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getHelpContent));
		List<string> listUIDs = new List<string>(Singleton<SNManager>.instance.network.allInstalledFriends); 
		if (listUIDs.Count > 0)
		{
			requests.Add(new RequestFormat(RequestBehaviour.Requests.getUsers, listUIDs.ToArray(), true));
		}
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getBots));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getCurrentUser));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getABTests));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getPromos));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getActiveQuests));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.getSkillImprovements));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.clearTriedItems));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.videoAdSlots));
		requests.Add(new RequestFormat(RequestBehaviour.Requests.videoAdReset));
        requests.Add(new RequestFormat(RequestBehaviour.Requests.topsList));
        SingletonBehaviour<RequestBehaviour>.instance.SendSeveral(this, requests.ToArray());
    }

    void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
	{
        // Only answers whose first request is getShop are handled; for the batch from
        // OnGameStarted that covers the whole batch, since getShop is added first.
        switch(requests[0])
        {
            case RequestBehaviour.Requests.getShop:
				{
					SetGameLoaded();
					// Error code 100500 leads to character creation with alreadyCreated false; any
					// other error only marks the game loaded.
					if (errorCode != 0)
					{
						if (errorCode == 100500)
						{
							OnNewUser(false);
						}
					}
					else
					{
						// Defaults to true, so users outside the main tutorial always take the
						// post-loading path. Only when the tutorial should start is the saved flag
						// read, and a missing flag leads to character creation with alreadyCreated
						// true.
						bool userChoseAppearance = true;
						if (ResourceSingletonBehaviour<tutorial.TutorialManager>.instance.isMainTutorialShouldStart)
						{
							userChoseAppearance = Singleton<User>.instance.settings.GetBool(KEY_USER_CHOSE_APPEARANCE, false);
						}

						if (userChoseAppearance)
						{
							mLoginRequests.RunPostLoading(FinishInitialization);
						}
						else
						{
							OnNewUser(true);
						}
					}
					break;
				}
		}
    }

    bool IGetRequestAnswer.isDestroyable 
	{
		get 
		{
			return false;
		}
	}

	void OnNewUser(bool alreadyCreated)
	{
		// FinishInitialization is the completion callback here too, the same one the post-loading
		// path uses.
		mCharacterCreationRequests = new CharacterCreationRequests(FinishInitialization, mDataManager, alreadyCreated);
		mCharacterCreationRequests.Run();
	}

	private void FinishInitialization()
	{
		// The login and character-creation objects are released first, since neither is used once
		// initialization ends.
		SetLoginRequests(null);
		ClearCharacterCreationRequests();
		Singleton<ThreadPriorityWrapper>.instance.RemovePriority(THREAD_PRIORITY_LABEL);
		// In the main tutorial, bundles load at low priority and the scene choice is checked again
		// on the next level-up. Otherwise bundles load normally, and user info and social requests
		// are refreshed.
		if (ResourceSingletonBehaviour<tutorial.TutorialManager>.instance.isMainTutorialShouldStart)
		{
			StartLoadBundles(true);
			GameEventsDispatcher.OnLevelUp += OnLevelUp;
			// Storing the flag means a later getShop answer during the tutorial takes the
			// post-loading path instead of character creation.
			SetUserChoseAppearanceFlag();
		}
		else
		{
			StartLoadBundles(false);
			Singleton<User>.instance.UpdateUserInfo();
			Singleton<SNManager>.instance.network.DeleteSocialRequests();
		}
		GoToGameSceneOrLoadBundles();
	}

	private void SetUserChoseAppearanceFlag()
	{
		bool userChoseAppearance = Singleton<User>.instance.settings.GetBool(KEY_USER_CHOSE_APPEARANCE, false);
		// An already set flag skips the write and the save.
		if (userChoseAppearance)
		{
			//! можно не сохранять
			return;
		}

		Singleton<User>.instance.settings.SetBool(KEY_USER_CHOSE_APPEARANCE, true);
		Singleton<User>.instance.settings.Save();
	}

	private void SetGameLoaded()
	{
		gameLoaded = true;
		// The slider is set to full once and then released, so later calls and restarts do not
		// touch it.
		if (_startLoadingProgress != null)
		{
			_startLoadingProgress.value = 1.0f;
			_startLoadingProgress = null;
		}
		ResourceSingletonBehaviour<tutorial.TutorialManager>.instance.CheckTutorialsActivation();
	}

	private void GoToGameSceneOrLoadBundles()
	{
		// The City scene is entered during the main tutorial or once all bundles are loaded, and
		// is skipped if it is already current. Otherwise the LoadBundles scene opens, and this
		// method runs again when that scene reports completion: for example, bundles still loading
		// means LoadBundles first, then City.
		if (ResourceSingletonBehaviour<tutorial.TutorialManager>.instance.isMainTutorialShouldStart ||
			mDataManager.isAllBundlesLoaded)
		{
			if (!Singleton<SceneTeleporter>.instance.IsCurrentScene(new string[] { "City" }))
			{
				Singleton<SceneTeleporter>.instance.GoByShortcut("City");
			}
		}
		else
		{
			LoadBundlesScene.OnLoadingComplete += GoToGameSceneOrLoadBundles;
			Singleton<SceneTeleporter>.instance.GoByShortcut("LoadBundles");
		}
	}

	private void StartLoadBundles(bool lowPriority)
	{
		//если уже идет загрузка бандлов или они загрузились, то уже метод и не должен был бы вызываться
		if (mDataManager.isBundlesLoading || 
			mDataManager.isAllBundlesLoaded)
		{
			return;
		}

		mDataManager.LoadServerBundles(lowPriority);
	}

	void OnLevelUp(int level)
	{
		// Unhooking first makes only the first level-up after the tutorial start re-check the
		// scene.
		GameEventsDispatcher.OnLevelUp -= OnLevelUp;
		GoToGameSceneOrLoadBundles();
	}

	private void ResetDataContainers()
	{
		for (int i = 0; i < _dataContainers.Count; i++)
		{
			_dataContainers[i].Reset();
		}
	}

	private void ClearCharacterCreationRequests()
	{
		if (mCharacterCreationRequests != null)
		{
			mCharacterCreationRequests.Dispose();
			mCharacterCreationRequests = null;
		}
	}

	// Static methods.
	public static void RestartGame()
	{
		// Static so it can be passed to Logout as the callback. It clears pending login and
		// creation requests, event subscriptions and init loading before the data containers
		// reset, then raises OnGameRestart and reloads the start scene.
		SingletonBehaviour<EventDispatcher>.instance.ClearWeekCalls();
		Debug.Log("Restart Application");
		// Set to false here, and set back to true by the next getShop answer.
		gameLoaded = false;
		Singleton<GameModel>.instance._startLoadingProgress = null;
		Singleton<GameModel>.instance.ClearCharacterCreationRequests();
		Singleton<GameModel>.instance.SetLoginRequests(null);
		GameEventsDispatcher.OnLevelUp -= Singleton<GameModel>.instance.OnLevelUp;
		Singleton<GameModel>.instance.mInitLoading.Reset();
		LoadBundlesScene.OnLoadingComplete -= Singleton<GameModel>.instance.GoToGameSceneOrLoadBundles;
		// Containers are reset before OnGameRestart listeners run, so listeners see the reset
		// state.
		Singleton<GameModel>.instance.ResetDataContainers();
		Singleton<GameModel>.instance.OnGameRestart.Call();
		Singleton<winSystem.WinManager>.instance.Restart();
		Singleton<SceneTeleporter>.instance.Clear();
		// Loading the GameStart scene begins the start-up flow again; unused assets are unloaded
		// right after.
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameStart");
		ResourceUnloader.UnloadUnusedAssets();
	}

	/// <summary>
	/// Collects hardware and OS properties for the start-session request, converting numeric values
	/// to strings with ToString.
	/// </summary>
	public static JSONClass GetDeviceInfo()
	{
		JSONClass device = new JSONClass();
		device.Add("deviceModel", SystemInfo.deviceModel);
		device.Add("deviceName", SystemInfo.deviceName);
		device.Add("deviceType", SystemInfo.deviceType.ToString());
		device.Add("graphicsDeviceID", SystemInfo.graphicsDeviceID.ToString());
		device.Add("graphicsDeviceName", SystemInfo.graphicsDeviceName);
		device.Add("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
		device.Add("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
		device.Add("graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString());
		device.Add("graphicsShaderLevel", SystemInfo.graphicsShaderLevel.ToString());
		device.Add("operatingSystem", SystemInfo.operatingSystem);
		device.Add("systemMemorySize", SystemInfo.systemMemorySize.ToString());
		device.Add("processorCount", SystemInfo.processorCount.ToString());
		device.Add("processorType", SystemInfo.processorType);
		device.Add("deviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
		return device;
	}

	private static void InitCrittercism()
	{
		string crittercismAppId = "YOUR_CRITTERCISM_APP_ID";
		
		InitAndroidCrittercizm(crittercismAppId);
	}
	
	/// <summary>
	/// Crash reporting starts with logcat reporting on and the device id as username;
	/// SetCrittercismUserId later replaces that username with the player id.
	/// </summary>
	private static void InitAndroidCrittercizm(string crittercismAppId)
	{
		CrittercismConfig crittercismConfig = new CrittercismConfig();
		crittercismConfig.SetLogcatReportingEnabled(true);
		CrittercismAndroid.Init(crittercismAppId, crittercismConfig);
		CrittercismAndroid.SetUsername(SystemInfo.deviceUniqueIdentifier);
	}
	
	private static void SetCrittercismUserId()
	{
		CrittercismAndroid.SetUsername(Singleton<User>.instance.playerData.id);
	}

	public ADS.FCAdsManager GetAdsManager()
	{
		return mAdsManager;
	}
}
