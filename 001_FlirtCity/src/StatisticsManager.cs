/*
 * Sends game events to Google Analytics as screen views. StartTracking sets one tracking code for
 * every platform, starts a session, logs the game start, and subscribes handlers to login,
 * restart, level-up and scene load and unload events. StopTracking removes those same handlers and
 * destroys the object. init creates the AppsFlyer wrapper; clear stops the analytics session and
 * disposes of the wrapper. The scene handlers read the current scene from SceneTeleporter, so they
 * log whichever scene it reports when the event fires.
 */
using System;
using UnityEngine;

/// <summary> Готовит и передает данные серверной аналитики
/// <para> Открывает и закрывает сессии аналитики </para>
/// </summary>
public class StatisticsManager : ResourceSingletonBehaviour<StatisticsManager>
{
	private const string GA_TRACKING_CODE_TEST = "UA-XXXXXXXX-6";
	private const string GA_TRACKING_CODE_REAL = "UA-XXXXXXXX-5";
	private const string GA_EVENT_GAME_START = "game_start";
	private const string GA_EVENT_CLICK_LOGIN = "click_login";
	private const string GA_EVENT_USER_LOGIN = "user_login";
	private const string GA_EVENT_CHARACTER_CREATION = "character_creation";
	private const string GA_EVENT_CHARACTER_CREATED = "character_created";
	private const string GA_EVENT_LEVEL_UP = "level_up_[NUM]";
	private const string GA_EVENT_START_LOAD_BUNDLES = "start_load_bundles";
	private const string GA_EVENT_FINISH_LOAD_BUNDLES = "finish_load_bundles";
	private const string GA_EVENT_RESTART = "restart";

	/// <summary>
	/// Level-ups are logged only up to this level; for example, levels 2 and 3 log level_up_2 and
	/// level_up_3, and level 4 logs nothing.
	/// </summary>
	private const int THRESHOLD_LEVEL = 3;

	public GoogleAnalyticsV3 googleAnalytics;
	public FlurryWrapper flurryWrapper;
	public AppsFlyerWrapper appsFlyer;

	public StatisticsManager() {}

	/// <summary>
	/// Starts the session the handlers log into, so it must run before they can report anything.
	/// Each call adds another subscription to every event.
	/// </summary>
	public void StartTracking()
	{
		string trackingID = GA_TRACKING_CODE_REAL;
		googleAnalytics.androidTrackingCode = trackingID;
		googleAnalytics.IOSTrackingCode = trackingID;
		googleAnalytics.otherTrackingCode = trackingID;
		googleAnalytics.bundleVersion = "2.6.26";

		googleAnalytics.StartSession();
		googleAnalytics.LogScreen(GA_EVENT_GAME_START);

		GameEventsDispatcher.OnClickLogin += this.OnClickLogin;
		GameEventsDispatcher.OnUserLoginIn += this.OnUserLoginIn;
		Singleton<GameModel>.instance.OnGameRestart += OnGameRestart;
		GameEventsDispatcher.OnLevelUp += this.OnLevelUp;
		Singleton<SceneTeleporter>.instance.OnSceneLoaded += this.OnSceneLoaded;
		Singleton<SceneTeleporter>.instance.OnSceneStartUnload += this.OnSceneStartUnload;
	}

	/// <summary>
	/// Removes exactly the handlers StartTracking added, then destroys the object.
	/// </summary>
	public void StopTracking() 
	{
		GameEventsDispatcher.OnClickLogin -= this.OnClickLogin;
		GameEventsDispatcher.OnUserLoginIn -= this.OnUserLoginIn;
		Singleton<GameModel>.instance.OnGameRestart -= OnGameRestart;
		GameEventsDispatcher.OnLevelUp -= this.OnLevelUp;
		Singleton<SceneTeleporter>.instance.OnSceneLoaded -= this.OnSceneLoaded;
		Singleton<SceneTeleporter>.instance.OnSceneStartUnload -= this.OnSceneStartUnload;
		
		Destroy(gameObject);
	}

	protected override void init()
	{
		gameObject.name = "StatisticsManager"; 
		appsFlyer = new AppsFlyerWrapper();
	}

	protected override void clear()
	{
		googleAnalytics.StopSession();
		appsFlyer.Dispose();
		appsFlyer = null;
	}

	#region private API

	void OnClickLogin()
	{
		googleAnalytics.LogScreen(GA_EVENT_CLICK_LOGIN);
	}

	void OnUserLoginIn(bool realSocialNetwork)
	{
		// Only logins through a real social network are counted.
		if(realSocialNetwork) {
			googleAnalytics.LogScreen(GA_EVENT_USER_LOGIN);
		}
	}

   	void OnGameRestart()
	{
		googleAnalytics.LogScreen(GA_EVENT_RESTART);	
	}

	void OnLevelUp(int level)
	{
		if(level <= THRESHOLD_LEVEL) {
			// The [NUM] placeholder takes the level number; for example, level 2 logs level_up_2.
			googleAnalytics.LogScreen(GA_EVENT_LEVEL_UP.Replace("[NUM]", level.ToString()));
		}
	}

	/// <summary>
	/// Character creation and bundle loading come first. Any other scene is logged only while the
	/// tutorial runs, and then only the three listed scenes, each under its string name.
	/// </summary>
	void OnSceneLoaded()
	{
		SceneData cur = Singleton<SceneTeleporter>.instance.curScene;
		if(cur.name == SceneData.E_Name.CharacterCreation) {
			googleAnalytics.LogScreen(GA_EVENT_CHARACTER_CREATION);
		}
		else if(cur.name == SceneData.E_Name.LoadBundles) {
			googleAnalytics.LogScreen(GA_EVENT_START_LOAD_BUNDLES);
		}
		else if(Singleton<User>.instance.IsStartTutorial())
		{
			switch (cur.name)
			{
			case SceneData.E_Name.TrainingRoom:
			case SceneData.E_Name.ShowTypeSelect:
			case SceneData.E_Name.Show:
					googleAnalytics.LogScreen(cur.strName);
					break;
			}
		}
	}

	/// <summary>
	/// Leaving a scene marks the end of its step: the bundle scene logs that loading finished, and
	/// character creation logs that the character was created.
	/// </summary>
	void OnSceneStartUnload()
	{
		SceneData cur = Singleton<SceneTeleporter>.instance.curScene;
		if(cur.name == SceneData.E_Name.LoadBundles) {
			googleAnalytics.LogScreen(GA_EVENT_FINISH_LOAD_BUNDLES);
		}
		else if(cur.name == SceneData.E_Name.CharacterCreation) {
			googleAnalytics.LogScreen(GA_EVENT_CHARACTER_CREATED);
		}
	}

	bool isDontNeedToSend
	{
		get { 
			return Singleton<User>.instance.playerData.level > THRESHOLD_LEVEL;
		}
	}

	#endregion

}
