/*
 * Runs the start scene: it prepares loading with the progress slider, then either plays the
 * first-session flow or shows login buttons. Awake subscribes to the GameModel events and tests
 * the connection. When the game is ready and FirstSessionPresenter initializes, the controls are
 * hidden and a city view is built; the presenter's OnStartLoad then starts loading once SNManager
 * has finished initializing. Otherwise the login buttons are shown after SNManager init, or
 * loading starts at once if the network session is valid. OnDestroy removes every subscription and
 * pending wait.
 */
using Gallator.Utils.System.LowMemory;
using Social;
using UnityEngine;


public class StartSceneBehavior : MonoBehaviour
{
	public GameObject loadingSection;
	public GameObject loginToFBSection;
	public GameObject loadingBackground;
	public GameObject
		cityViewPrefab;
		
	public GameObject initLoadingView;

	public UISlider loadingProgress;
	
	private FirstSessionCityView mCityView;

	void Awake()
	{
		initLoadingView.SetActive(true);

		Singleton<GameModel>.instance.OnLoginFailed += OnLoginFailed;
		Singleton<GameModel>.instance.OnGameReadyToStart += OnGameReadyToStart;
		// The event handlers are attached before loading is prepared.
		Singleton<GameModel>.instance.PrepareForLoading(loadingProgress);

		SingletonBehaviour<RequestBehaviour>.instance.TestInternetConnection();
	}

	void OnGameReadyToStart()
	{
        LowMemoryLogic.ShowMessageIfNeeded();
        initLoadingView.SetActive(false);

		if (FirstSessionPresenter.TryToInit())
		{
            loadingBackground.SetActive(false);
			HideAllControlls();
			FirstSessionPresenter.instance.OnStartLoad += WaitForNetworkInitilizationAndStart;
			
			mCityView = new FirstSessionCityView();
			mCityView.OnViewReady += OnCityViewReady;
			mCityView.Init(cityViewPrefab);
		}
		else
		{
			// ShowLoginButtons runs once SNManager reports init complete.
			Singleton<SNManager>.instance.WaitForInitComplete(ShowLoginButtons);
		}
	}

	void OnDestroy()
	{
		if (FirstSessionPresenter.instance != null)
		{
			FirstSessionPresenter.instance.OnStartLoad -= WaitForNetworkInitilizationAndStart;
		}

		// Both possible waits are removed, since either path may have queued one.
		Singleton<SNManager>.instance.RemoveWaitForInitObject(ShowLoginButtons);
		Singleton<SNManager>.instance.RemoveWaitForInitObject(StartLoading);
		Singleton<GameModel>.instance.OnLoginFailed -= OnLoginFailed;
		Singleton<GameModel>.instance.OnGameReadyToStart -= OnGameReadyToStart;
		// A city view exists only on the first-session path.
		if (mCityView != null)
		{
			mCityView.OnViewReady -= OnCityViewReady;
			mCityView.Dispose();
			mCityView = null;
		}
	}

	void OnCityViewReady()
	{
        FirstSessionPresenter.instance.ShowDialogInAskState();
	}

	public void LoginToFB()
	{
        GameEventsDispatcher.DispatchClickLogin();
		StartLoading();
	}

	/// <summary>
	/// A failed login returns to the ask dialog on the first-session path, or to the login buttons
	/// otherwise.
	/// </summary>
	void OnLoginFailed()
	{
		if (FirstSessionPresenter.instance != null)
		{
            FirstSessionPresenter.instance.ShowDialogInAskState();
		}
		else
		{
			ShowLoginButtons();
		}
	}

	void ShowLoginButtons()
	{
		HideAllControlls();
		// With a valid session, loading starts without waiting for a button press.
		if (Singleton<SNManager>.instance.network.isSessionValid)
		{
			StartLoading();
		}
		else
		{
			loginToFBSection.SetActive(true);
		}
	}

	void HideAllControlls()
	{
		loadingSection.SetActive(false);
		loginToFBSection.SetActive(false);
	}

	void WaitForNetworkInitilizationAndStart()
	{
		Singleton<SNManager>.instance.WaitForInitComplete(StartLoading);
	}

	/// <summary>
	/// Shows the loading section and hides the login section before GameModel starts loading.
	/// </summary>
	void StartLoading()
	{
		loadingSection.SetActive(true);
		loginToFBSection.SetActive(false);
        Singleton<GameModel>.instance.StartLoading();
	}
}
