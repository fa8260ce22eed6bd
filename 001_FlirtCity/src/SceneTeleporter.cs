/*
 * Singleton that moves between scenes by shortcut strings of the form "name/part". GoByShortcut
 * parses the string, saves the live scene state into the current stack entry, pushes the new
 * state, and then GoByShortcutPrivate maps the name to a scene and an optional part. The load runs
 * as a chain of callbacks: LoadLevel fades out, OnFadeOutComplete loads "LoadingScene", and
 * OnSceneLoaderStarted waits for the loader. OnSceneLoadingComplete then fades in, and
 * OnFadeInComplete reopens any saved window. Along the way, the events OnProcessShortcut,
 * OnSceneStartUnload, OnSceneUnloaded and OnSceneLoaded fire in that order, and _loadingInProgress
 * is true between LoadLevel and OnFadeInComplete.
 */
using DG.Tweening;
using FlirtCity.Navigation;
using Scene.History;
using System;
using System.Collections.Generic;
using ShowLogic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTeleporter : Singleton<SceneTeleporter>
{
    /// <summary>
    /// Named flag values for the shouldPopIfExists and forceGo arguments.
    /// </summary>
    public const bool SHOULD_POP_IF_EXISTS = true;
    public const bool SHOULD_NOT_POP_IF_EXISTS = false;
    public const bool FORCE_TELEPORT = true;
    public const bool DEFAULT_TELEPORT = false;

    /// <summary>
    /// Navigation stack; its currentState carries the opened window info and the target part used
    /// by this class.
    /// </summary>
    private SceneNavigationStackLogic _stackLogic;
    private bool _loadingInProgress = false;
    /// <summary>
    /// History object registered by the loaded scene; LoadLevel nulls it when a new scene starts
    /// loading, so an old scene is never asked for its state.
    /// </summary>
    private ISHObject _sceneHistoryObject;

    public SceneTeleporter()
    {
        // Starts at GameStart, the same value Clear restores.
        curScene = SceneData.Get(SceneData.E_Name.GameStart);
        _stackLogic = new SceneNavigationStackLogic();
        _stackLogic.activeDialogCloser = Singleton<winSystem.WinManager>.instance;
        _stackLogic.viewControllerProvider = new PushableViewControllerProviderForUnity();
    }

    public SceneData curScene { get; private set; }

    public bool loadingInProgress
    {
        get { return _loadingInProgress; }
    }

    public event Action OnSceneUnloaded;
    public event Action OnSceneStartUnload;
    public event Action OnSceneLoaded;
    public event Action<SceneData.E_Name, string> OnProcessShortcut;
    public event Action<string> OnProcessSavedData;

    public bool IsCurrentScene(params string[] a_names)
    {
        // Each string is parsed to the enum, and the enum overload does the comparison.
        SceneData.E_Name[] names = new SceneData.E_Name[a_names.Length];
        for (int i = 0; i < a_names.Length; ++i)
        {
            names[i] = StringUtils.ParseEnum<SceneData.E_Name>(a_names[i]);
        }

        return IsCurrentScene(names);
    }

    /// <summary>
    /// True if the current scene matches any given name; an empty list gives false.
    /// </summary>
    public bool IsCurrentScene(params SceneData.E_Name[] a_names)
    {
        for (int i = 0; i < a_names.Length; ++i)
        {
            if (curScene.name == a_names[i])
                return true;
        }

        return false;
    }

    public void SaveOpenedWindow(winSystem.BaseWindowInfo a_info)
    {
        // OnFadeInComplete shows the window stored on whatever state is current when a load
        // finishes.
        _stackLogic.currentState.openedWindowInfo = a_info;
    }

    public void SetTargetPart(string a_targetPart)
    {
        _stackLogic.currentState.targetPart = new SHData(a_targetPart);
    }

    /// <summary>
    /// The scene registers its history object here; a target part stored on the current state is
    /// applied with the true flag, and the return value tells whether one was applied.
    /// </summary>
    public bool OnSceneHistoryObjectLoaded(ISHObject a_object)
    {
        _sceneHistoryObject = a_object;
        SHData targetPart = _stackLogic.currentState.targetPart;
        if (targetPart != null)
        {
            _sceneHistoryObject.ApplyState(targetPart, true);
        }

        return targetPart != null;
    }

    /// <summary>
    /// Restores the state from construction: GameStart scene, no history object, empty stack, no
    /// load in progress.
    /// </summary>
    public void Clear()
    {
        curScene = SceneData.Get(SceneData.E_Name.GameStart);

        _sceneHistoryObject = null;

        _stackLogic.Clear();
        _loadingInProgress = false;
    }

    /// <summary>
    /// Goes back to the state returned by the stack without calling PushSceneNamed; a null result
    /// means there is nothing to go to.
    /// </summary>
    public void TryDismissActiveScene()
    {
        SHSceneState dismissed = _stackLogic.TryDismissActiveScene();

        if (dismissed != null)
            GoByShortcutPrivate(dismissed, DEFAULT_TELEPORT);
    }

    public void GoByShortcut(string shortcut)
    {
        // Defaults: pop if the state already exists, and skip reloading when the target scene is
        // already current.
        GoByShortcut(shortcut, SHOULD_POP_IF_EXISTS, DEFAULT_TELEPORT);
    }

    public void GoByShortcut(string a_shortcut, bool shouldPopIfExists, bool forceGo)
    {
        Debug.Log("Go by shortcut:" + a_shortcut);

        SHSceneState nextState = ParseSceneName(a_shortcut);

        // Snapshots the live scene state into the current entry before pushing, so returning to
        // that entry can restore it through OnSceneHistoryObjectLoaded.
        if (_sceneHistoryObject != null)
        {
            _stackLogic.currentState.targetPart = _sceneHistoryObject.GetCurrentState();
        }

        _stackLogic.PushSceneNamed(nextState, shouldPopIfExists);

        GoByShortcutPrivate(nextState, forceGo);
    }

    private void GoByShortcutPrivate(SHSceneState targetScene, bool forceGo)
    {
        // Maps the parsed name to a scene. Several cases replace the part with a fixed tab or id,
        // and names such as "notepad" or "goToUrl" load nothing here.
        switch (targetScene.sceneName)
        {
            case "work":
                LoadLevel(SceneData.E_Name.OfficeScene, targetScene.targetPart, forceGo);
                break;
            case "home":
                LoadLevel(SceneData.E_Name.House, targetScene.targetPart, forceGo);
                break;
            case "store":
                targetScene.targetPart = new SHData("store");
                LoadLevel(SceneData.E_Name.City, targetScene.targetPart, forceGo);
                break;
            case "notepad":
                break;
            case "inviteFriend":
                break;
            case "show":
                // Loads through the string overload, with the part dropped.
                string showScene = "ShowTypeSelect";
                targetScene.targetPart = null;
                LoadLevel(showScene, targetScene.targetPart, forceGo);
                break;
            case "shop":
                // Tab "0" is used when no part is given; otherwise the part text is converted to a
                // numeric tab id.
                string shopScene = "0";
                if(targetScene.targetPart != null)
                {
                    shopScene = SceneTabIdConverter.ShopSubSceneToNumericId(targetScene.targetPart.data);
                }
                targetScene.targetPart = new SHData(shopScene);
                LoadLevel(SceneData.E_Name.ClothShop, targetScene.targetPart, forceGo);
                break;
            // Both capitalizations lead to the same buff shop branch.
            case "BuffShop":
            case "buffShop":
                string buffShopScene = "0";
                if(targetScene.targetPart != null)
                {
                    buffShopScene = SceneTabIdConverter.BuffShopSceneToNumericId(targetScene.targetPart.data);
                }
                targetScene.targetPart = new SHData(buffShopScene);
                LoadLevel(SceneData.E_Name.BuffShop, targetScene.targetPart, forceGo);
                break;
            case "improveSkill":
                LoadLevel(SceneData.E_Name.TrainingRoom, targetScene.targetPart, forceGo);
                break;
            case "topUsers":
                string topUsersScene = "0";
                if (targetScene.targetPart != null)
                {
                    topUsersScene = SceneTabIdConverter.TopUserSceneToNumericId(targetScene.targetPart.data);
                }
                targetScene.targetPart = new SHData(topUsersScene);
                LoadLevel(SceneData.E_Name.Tops, targetScene.targetPart, forceGo);
                break;
            case "appearance":
                targetScene.targetPart = new SHData("salon");
                LoadLevel(SceneData.E_Name.BeautyShop, targetScene.targetPart, forceGo);
                break;
            case "friendHome":
                LoadLevel(SceneData.E_Name.House, targetScene.targetPart, forceGo);
                break;
            case "botFriendHome":
                targetScene.targetPart = new SHData(Singleton<User>.instance.mainBotFriend.id + "");
                LoadLevel(SceneData.E_Name.House, targetScene.targetPart, forceGo);
                break;
            case "randomFriendHome":
                // With no friends, the part stays null and the House still loads. With the part
                // "canHelp", the friend comes from FindFriendForHelp; otherwise Random.Range picks
                // an index from 0 to Count - 1.
                Player friend = null;
                if (Singleton<User>.instance.friends.Count > 0)
                {
                    if (targetScene.targetPart != null && targetScene.targetPart.data == "canHelp")
                    {
                        friend = Singleton<Inbox>.instance.friendsHelp.FindFriendForHelp();
                    }
                    else
                    {
                        int rId = UnityEngine.Random.Range(0, Singleton<User>.instance.friends.Count);
                        friend = Singleton<User>.instance.friends[rId];
                    }
                }

                if (friend != null)
                {
                    targetScene.targetPart = new SHData(friend.id);
                }
                else
                {
                    targetScene.targetPart = null;
                }
                LoadLevel(SceneData.E_Name.House, targetScene.targetPart, forceGo);
                break;
            case "addLinkOnGame":
                break;
            case "goToGroup":
                break;
            case "checkIsInGroup":
                break;
            case "goToUrl":
                break;
            case "CharacterCreation":
                LoadLevel(SceneData.E_Name.CharacterCreation, targetScene.targetPart, forceGo);
                break;
            case "OfficeScene":
                LoadLevel(SceneData.E_Name.OfficeScene, targetScene.targetPart, forceGo);
                break;
            default:
                // Any other name is parsed as a scene enum; for example, "Show" from the show door
                // click loads SceneData.E_Name.Show.
                LoadLevel(targetScene.sceneName, targetScene.targetPart, forceGo);
                break;
        }
    }

    private void LoadLevel(string a_level, SHData a_openData, bool forceGo)
    {
        SceneData.E_Name sceneName = SceneData.E_Name.Undefined;
        // An unknown name logs an error and no load starts.
        if (!StringUtils.TryParseEnum(a_level, out sceneName))
        {
            Debug.LogError("[SceneTeleporter] unknown level name: " + a_level);
            return;
        }

        LoadLevel(sceneName, a_openData, forceGo);
    }

    private void LoadLevel(SceneData.E_Name a_name, SHData a_openData, bool forceGo)
    {
        // When the target is already the current scene and forceGo is false, nothing reloads: a
        // given part is applied with the false flag and announced, and a null part does nothing.
        if (a_name == curScene.name && !forceGo)
        {
            if (a_openData != null)
            {
                if (_sceneHistoryObject != null)
                {
                    _sceneHistoryObject.ApplyState(a_openData, false);
                }
                SaveCalls.Call(OnProcessShortcut, a_name, a_openData == null ? string.Empty : a_openData.data);
            }

            return;
        }

        SaveCalls.Call(OnProcessShortcut, a_name, a_openData == null ? string.Empty : a_openData.data);
        // Cleared so the next scene registers its own object through OnSceneHistoryObjectLoaded.
        _sceneHistoryObject = null;

        _loadingInProgress = true;
        SaveCalls.Call(OnSceneStartUnload);

        SceneData oldScene = curScene;
        // curScene names the target from this point on, before the fade has finished.
        curScene = SceneData.Get(a_name);
        // Leaving a loading scene skips the fade out and goes straight on.
        if (oldScene.isLoadingScene)
        {
            OnFadeOutComplete();
        }
        else
        {
            ResourceSingletonBehaviour<LoadingCarRoot>.instance.FadeOut(
                OnFadeOutComplete, 
                a_name, 
                a_openData == null ? string.Empty : a_openData.data);
        }
    }

    private void OnFadeOutComplete()
    {
        SaveCalls.Call(OnSceneUnloaded);

        SingletonBehaviour<EventDispatcher>.instance.ClearWeekCalls();
        // Subscribed before LoadScene so the loader's start is caught; the handler unsubscribes
        // itself, so it runs once per load.
        SceneLoader.OnSceneLoaderStarted += OnSceneLoaderStarted;
        SceneManager.LoadScene("LoadingScene");
    }

    private void OnSceneLoaderStarted()
    {
        CollectionManager.UnloadAll();
        SceneLoader.OnSceneLoaderStarted -= OnSceneLoaderStarted;
        SingleSceneBehaviour<SceneLoader>.instance.OnSceneLoadingComplete += OnSceneLoadingComplete;
    }

    private void OnSceneLoadingComplete()
    {
        SingleSceneBehaviour<SceneLoader>.instance.OnSceneLoadingComplete -= OnSceneLoadingComplete;
        // curScene already holds the target here, so the fade in is skipped when the target is a
        // loading scene.
        if(curScene.isLoadingScene)
        {
            OnFadeInComplete();
        }
        else
        {
            ResourceSingletonBehaviour<LoadingCarRoot>.instance.FadeIn(OnFadeInComplete);
        }
    }

    private void OnFadeInComplete()
    {
        _loadingInProgress = false;
        if (_stackLogic.currentState.openedWindowInfo != null)
        {
            Singleton<winSystem.WinManager>.instance.ShowWindow(_stackLogic.currentState.openedWindowInfo);
        }

        SaveCalls.Call(OnSceneLoaded);
    }

    /// <summary>
    /// The name ends at the first slash: "shop/abc" gives "shop" with part "abc", "home" gives
    /// "home" with a null part, and "a/b/c" gives "a" with part "b/c".
    /// </summary>
    private static SHSceneState ParseSceneName(string a_shortcut)
    {
        SHData targetAction = null;

        int targetIndex = a_shortcut.IndexOf('/');
        string className;
        
        if (targetIndex == -1)
        {
            className = a_shortcut;
        }
        else
        {
            className = a_shortcut.Remove(targetIndex);
            string action = a_shortcut.Substring(targetIndex + 1);
            targetAction = new SHData(action);
        }

        return new SHSceneState(className, targetAction);
    }
}
