/*
 * Drives the asset-bundle loading screen. While the DataManager reports that bundles are loading,
 * it shows byte progress and keeps the screen awake. When loading ends it re-enables the back
 * button and raises OnLoadingComplete. A game restart during loading calls OnLoadingError instead,
 * which stops the component without raising the event.
 */
using System;
using UnityEngine;

public class LoadBundlesScene : MonoBehaviour
{
	public static event Action OnLoadingComplete;

    public UISlider progressBar;
    public GameObject view;
    public UILabel progressLabel;

    DataManager mDataManager;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Singleton<GameModel>.instance.OnGameRestart += OnLoadingError;

        SceneBehavior.ignoreBackButton = true;

        mDataManager = Singleton<GameModel>.instance.dataManager;

        if (!mDataManager.isBundlesLoading)
        {
            LoadingComplete();
        }
        else
        {
            mDataManager.OnEnterFastLoadingMode();

            // The view is handed to LoadingCarRoot, which reparents it under the transition
            // overlay.
            ResourceSingletonBehaviour<LoadingCarRoot>.instance.AddExtraView(view);
        }
    }

    void Update()
    {
        // Both sizes are in bytes, and the label uses integer division by 1024. For example, 5000
        // of 20000 bytes shows "4/19 kb".
        progressBar.value = (float)mDataManager.loadedSize / (float)mDataManager.overallSize;

        progressLabel.text = mDataManager.loadedSize/1024 + "/" + mDataManager.overallSize/1024 + " kb";

        if (!mDataManager.isBundlesLoading)
        {
            LoadingComplete();

            // Only this path sets the sleep timeout to 120 seconds. Completing directly in Start
            // leaves NeverSleep in place.
            Screen.sleepTimeout = 120;
        }
    }

    void LoadingComplete()
    {
        SceneBehavior.ignoreBackButton = false;

        // Disabling the component stops Update, so completion is handled once.
        enabled = false;

        Singleton<GameModel>.instance.OnGameRestart -= OnLoadingError;

        SaveCalls.Call(OnLoadingComplete);
    }

    private void OnLoadingError()
    {
        SceneBehavior.ignoreBackButton = false;

        enabled = false;

        progressBar.value = 0;

        Singleton<GameModel>.instance.OnGameRestart -= OnLoadingError;
    }
}
