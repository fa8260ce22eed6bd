/*
 * Runs the start-up loading sequence. Once the server URL is known, it sends the start-session
 * request and initialises the DataManager, then waits for both localization and calendar-event
 * graphics before raising OnComplete. A MultipleLock holds one key per pending part, and its
 * OnUnlocked event is hooked to LoadingComplete. Each handler unsubscribes itself when it runs,
 * and Reset detaches every subscription so a restart can call StartLoading again.
 */
using System;
using UnityEngine;
using Communication;
using SimpleJSON;

using FlirtCity.Tops.Game;

public class GameInitLoading
{
	// Constants.
	private const string KEY_LOCALIZATION = "localization";
	private const string KEY_CALENDAR_EVENTS = "calendar_events";

	// Properties & Variables.
	private DataManager mDataManager;
	private MultipleLock mLoadingLock;

	// Constructors.
	public GameInitLoading()
	{
		mLoadingLock = new MultipleLock();
		mLoadingLock.OnUnlocked += LoadingComplete;
	}

	// Events.
	public event Action OnComplete;

	// Public methods.
	public void StartLoading(DataManager dataManager)
	{
		mDataManager = dataManager;
		// The shipped texts of the current language, so error dialogs before the data read as texts.
		FCLocalization.instance.LoadLocaleFromServer();
		// If the URL is not ready yet, the handler waits on RequestURL.OnInitComplete;
		// OnServerURLIsReady removes itself, so it runs only once.
		if (RequestURL.serverURLInitialized)
		{
			OnServerURLIsReady();
		}
		else
		{
			RequestURL.OnInitComplete += OnServerURLIsReady;
		}
	}

	public void Reset()
	{
		mLoadingLock.Reset();
		if (mDataManager != null)
		{
			mDataManager.OnInit -= OnDataInitComplete;
			mDataManager = null;
		}
		FCLocalization.instance.OnLocaleChanged -= OnLocalizationIsReady;
		CalendarEvent.CEManager.instance.OnLoadingGraphicComplete -= OnCalendarManagerIsReady;
		RequestURL.OnInitComplete -= OnServerURLIsReady;
	}

	// Event handlers.
	private void OnServerURLIsReady()
	{
		RequestURL.OnInitComplete -= OnServerURLIsReady;
		SendStartSession();
		// Subscribing before calling Init means a completion raised during Init is not missed.
		mDataManager.OnInit += OnDataInitComplete;
		mDataManager.Init(RequestURL.serverURL);
	}

	private void OnDataInitComplete()
	{
		mDataManager.OnInit -= OnDataInitComplete;
		// The reference is dropped here, so a later Reset finds no DataManager subscription to
		// remove.
		mDataManager = null;
		// Both keys are locked before either load starts. Otherwise the calendar part, which can
		// unlock synchronously through the call below, could release the lock while localization
		// is still pending.
		mLoadingLock.Lock(KEY_LOCALIZATION);
		mLoadingLock.Lock(KEY_CALENDAR_EVENTS);
		FCLocalization.instance.OnLocaleChanged += OnLocalizationIsReady;
		FCLocalization.instance.LoadLocaleFromServer();
		// When the graphics are already loaded, the handler is called directly and unlocks its key
		// at once.
		if (CalendarEvent.CEManager.instance.isLoadingGraphic)
		{
			CalendarEvent.CEManager.instance.OnLoadingGraphicComplete += OnCalendarManagerIsReady;
		}
		else
		{
			OnCalendarManagerIsReady();
		}
	}

	private void OnLocalizationIsReady()
	{
		FCLocalization.instance.OnLocaleChanged -= OnLocalizationIsReady;
		mLoadingLock.Unlock(KEY_LOCALIZATION);
	}

	void OnCalendarManagerIsReady()
	{
		CalendarEvent.CEManager.instance.OnLoadingGraphicComplete -= OnCalendarManagerIsReady;
		mLoadingLock.Unlock(KEY_CALENDAR_EVENTS);
	}

	private void LoadingComplete()
	{
		OnComplete.Call();
	}

	// Static methods.
	private static void SendStartSession()
	{
		JSONClass jsonObj = new JSONClass();
		jsonObj.Add("device_os", GetOS());
		jsonObj.Add("device_id", SystemInfo.deviceUniqueIdentifier);
		jsonObj.Add ("device_info", GameModel.GetDeviceInfo ());
		DeviceSessionID.AddToJSON(jsonObj);
		// The attribution user id is added only when the statistics manager instance exists.
		if(ResourceSingletonBehaviour<StatisticsManager>.instance != null)jsonObj.Add("AppsFlyerUserId", ResourceSingletonBehaviour<StatisticsManager>.instance.appsFlyer.GetUserID());
		jsonObj.Add("IsTablet", ScreenSettings.HDMode ? "1" : "0");

		// Install referrer and campaign fields are read as static strings from the Android
		// application class, and the Java handle is disposed once they are copied into locals.
		AndroidJavaClass myApp = new AndroidJavaClass("com.ixvevik.flirtcity.MyApplication");
		string installRef = myApp.GetStatic<string>("installRef");
		string utmsource = myApp.GetStatic<string>("utmsource");
		string utmmedium = myApp.GetStatic<string>("utmmedium");
		string utmterm = myApp.GetStatic<string>("utmterm");
		string utmcontent = myApp.GetStatic<string>("utmcontent");
		string utmcampaign = myApp.GetStatic<string>("utmcampaign");
		myApp.Dispose();

		jsonObj.Add("utm_source", utmsource);
		jsonObj.Add("utm_medium", utmmedium);
		jsonObj.Add("utm_term", utmterm);
		jsonObj.Add("utm_content", utmcontent);
		jsonObj.Add("utm_campaign", utmcampaign);
		jsonObj.Add("installRef", installRef);

		SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(RequestBehaviour.Requests.startSession, jsonObj.ToString());
	}

	/// <summary>
	/// Returns a fixed platform name for the session request.
	/// </summary>
	private static string GetOS()
	{
		return "android";
	}
}
