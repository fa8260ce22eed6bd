/*
 * Loads the current target scene additively, then waits for every registered loadable before
 * finishing. Start raises the thread priority, raises OnSceneLoaderStarted and begins the
 * coroutine. When the LoadContainer reports that everything is done, the priority is removed,
 * OnSceneLoadingComplete fires, and the loader destroys its own GameObject.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : SingleSceneBehaviour<SceneLoader>
{
    private const string THREAD_PRIORITY_LABEL = "SceneLoader";

    public event Action OnUnitySceneLoadingComplete;
    public event Action OnSceneLoadingComplete;

    private LoadContainer mLoadContainer;

    public static event Action OnSceneLoaderStarted;

    void Start()
    {
        Singleton<ThreadPriorityWrapper>.instance.SetPriorty(THREAD_PRIORITY_LABEL, ThreadPriority.High);

        mLoadContainer = new LoadContainer();
        mLoadContainer.onLoaded += OnAllObjectsLoaded;
        SaveCalls.Call(OnSceneLoaderStarted);
        StartCoroutine(LoadTargetScene());
    }

    private IEnumerator LoadTargetScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(Singleton<SceneTeleporter>.instance.curScene.strName, LoadSceneMode.Additive);
        yield return async;
        SaveCalls.Call(OnUnitySceneLoadingComplete);
        // Subscribers are cleared after the call, so each one is notified once.
        OnUnitySceneLoadingComplete = null;

        // Waiting a frame lets scripts in the loaded scene run Start and register their loadables
        // before the main part is marked loaded.
        yield return null;
        mLoadContainer.OnMainPartLoaded();
    }

    public void AddLoadObject(ILoadable obj)
    {
        mLoadContainer.AddLoadObject(obj);
    }

    private void OnAllObjectsLoaded(ILoadable loadContainer)
    {
        Singleton<ThreadPriorityWrapper>.instance.RemovePriority(THREAD_PRIORITY_LABEL, true);

        SaveCalls.Call(OnSceneLoadingComplete);
        // Handlers are dropped after firing, and the loader is then destroyed along with its
        // container reference.
        OnSceneLoadingComplete = null;
        mLoadContainer.onLoaded -= OnAllObjectsLoaded;
        mLoadContainer = null;

        Destroy(gameObject);
    }
}
