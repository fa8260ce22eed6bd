/*
 * Scene-level behavior that sends the app to the GameStart scene when the game isn't loaded yet,
 * and otherwise paints every camera's background in one fixed color. On each frame it reads the
 * Escape key unless ignoreBackButton is set: two releases within 0.3 seconds open the exit window.
 * A single release followed by 0.3 seconds with no second release asks SceneTeleporter to dismiss
 * the active scene. On resume after load, it raises the resume event and requests the current
 * user.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneBehavior : MonoBehaviour
{
    public GameObject ButtonBehavior;

    /// <summary>
    /// Time of a first Escape release still waiting for a possible second; -1 means none is
    /// pending.
    /// </summary>
    private float _backPressStart = -1f;

    private static readonly Color32 BACKGROUND_COLOR = new Color32(24, 61, 90, 255);

    /// <summary>
    /// Static, so one setting is shared by every instance; only this class can read it.
    /// </summary>
    public static bool dontWaitForDoublePress { private get; set; }
    public static bool ignoreBackButton { private get; set; }

    void Awake()
    {
        if (!GameModel.gameLoaded)
        {
            SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(LoadGameStart, false);
        }
        else
        {
            SetCamerasClearColor();
        }
    }

    private void LoadGameStart()
    {
        SceneManager.LoadScene("GameStart");
    }

    void HandleBackButton()
    {
        // With no pending press this is Time.time + 1, which is never under 0.3 on its own.
        float timer = Time.time - _backPressStart;

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Release at 5.0 stores 5.0; a second release at 5.2 gives 0.2 and opens the exit
            // window. With dontWaitForDoublePress, one release is enough.
            if (timer < 0.3f || dontWaitForDoublePress)
            {
                winSystem.WinHelper.ShowExitWindow();
                _backPressStart = -1f;
            }
            else
            {
                _backPressStart = Time.time;
            }
        }
        else if (_backPressStart > 0f && timer > 0.3f)
        {
            if(ButtonBehavior != null)
            {
                Singleton<SceneTeleporter>.instance.TryDismissActiveScene();
            }
            _backPressStart = -1f;
        }
    }

    void Update()
    {
        if (!ignoreBackButton)
        {
            HandleBackButton();
        }
    }


    void OnApplicationPause(bool a_paused)
    {
        // Runs only on resume, not on pause, and only once the game is loaded.
        if (!a_paused && GameModel.gameLoaded)
        {
            GameEventsDispatcher.DispatchOnResumeEvent();
            SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getCurrentUser, null);
        }
    }

    private void SetCamerasClearColor()
    {
        Camera[] cameras = GameObject.FindObjectsOfType<Camera>();
        foreach(Camera cam in cameras)
        {
            cam.backgroundColor = BACKGROUND_COLOR;
        }
    }
}
