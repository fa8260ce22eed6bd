using UnityEngine;

/// <summary>
/// Shows the recording frame and sign for a show round and forwards recorder state changes. It
/// destroys itself and its button when recording cannot be used.
/// </summary>
public class VideoRecordingController : MonoBehaviour
{
    public GameObject iOsRecorderPrefab;
    public GameObject androidRecorderPrefab;
    public GameObject editorRecorderPrefab;

    public GameObject videoRecFrame;

    public GameObject topPanelRecordingSign;

    public RecordVideoButton videoRecButton;

    public System.Action<bool> OnRecorderStateChanged;


    private IVideoRecorder mRecorderInstance;

    private bool mTempIsUserWon;

    private ShowLogic.MainShowPresenter mShowPresenter;


    public bool isSupported
    {
        get { return mRecorderInstance != null && mRecorderInstance.IsRecorderAvailable; }
    }

    public bool recordInProgress
    {
        get { return mRecorderInstance != null && mRecorderInstance.IsRecording; }
    }


    /// <summary>
    /// Clears any earlier recorder first, so repeated Init calls never keep two recorders. Destroys
    /// this object when there is no recorder, the recorder is unavailable, or the target select
    /// menu is hidden. Events are subscribed only after these checks pass.
    /// </summary>
    public void Init(ShowLogic.MainShowPresenter presenter)
    {
        CleanupState();
        mRecorderInstance = InstantiateRecorder();

        mShowPresenter = presenter;

        if (mRecorderInstance == null || !mRecorderInstance.IsRecorderAvailable || !presenter.targetSelectMenuVisible)
        {
            Destroy();
            return;
        }

        mShowPresenter.OnPresenterStateUpdate += UpdateState;

        videoRecButton.Init();
        mRecorderInstance.OnStateChange += OnStateChanged;
    }

    public void StartRecording()
    {
        mRecorderInstance.StartRecording();
    }

    /// <summary>
    /// The result is stored because the actual stop runs one second later through the timer.
    /// </summary>
    public void StopRecording(bool userWon)
    {
        mTempIsUserWon = userWon;

        StopRecording();
    }

    public void DiscardRecording()
    {
        if (mRecorderInstance != null && mRecorderInstance.IsRecording)
        {
            mRecorderInstance.Discard();
        }
    }

    public void Destroy()
    {
        if (videoRecButton != null)
        {
            Destroy(videoRecButton.gameObject);
        }

        Destroy(gameObject);
    }


    /// <summary>
    /// Unsubscribes what Init and ChangeVideoRecState added. Also removes a pending delayed stop so
    /// it never runs after this object is gone.
    /// </summary>
    void OnDestroy()
    {
        if (mRecorderInstance != null)
        {
            mRecorderInstance.OnStateChange -= OnStateChanged;
            mRecorderInstance.ClearState();
            mRecorderInstance = null;
        }

        mShowPresenter.OnPresenterStateUpdate -= UpdateState;

        // Kill possible delayed calls
        Timer.instance.Remove(OnVideoRecordingStopped);
        ShowLogic.TVShow.instance.OnShowFinish -= StopRecording;
    }


    private void StopRecording()
    {
        Timer.instance.AddDelayCall(OnVideoRecordingStopped, 1f);
    }

    private void UpdateState()
    {
        if (!mShowPresenter.targetSelectMenuVisible)
        {
            Destroy();
        }
    }

    private void CleanupState()
    {
        if (mRecorderInstance != null)
        {
            mRecorderInstance.ClearState();
            mRecorderInstance = null;
        }

        topPanelRecordingSign.SetActive(false);
    }

    private IVideoRecorder InstantiateRecorder()
    {
        GameObject recorderGO = null;

#if UNITY_EDITOR
        recorderGO = GameObjectUtils.AddChild(gameObject, editorRecorderPrefab, true, true);
#elif UNITY_IOS
        recorderGO = GameObjectUtils.AddChild(gameObject, iOsRecorderPrefab, true, true);
#else
        recorderGO = GameObjectUtils.AddChild(gameObject, androidRecorderPrefab, true, true);
#endif

        if (recorderGO == null)
        {
            Destroy();

            return null;
        }

        return recorderGO.GetComponent<IVideoRecorder>();
    }

    private void OnStateChanged(bool state)
    {
        ChangeVideoRecState(state);
        SaveCalls.Call(OnRecorderStateChanged, state);
    }

    private void OnVideoRecordingStopped()
    {
        mRecorderInstance.StopRecording(mTempIsUserWon);

        topPanelRecordingSign.SetActive(false);
    }

    /// <summary>
    /// The show finish handler is attached only while recording is on and detached when it turns
    /// off.
    /// </summary>
    private void ChangeVideoRecState(bool state)
    {
        videoRecFrame.SetActive(state);

        topPanelRecordingSign.SetActive(state);
        if (state)
        {
            ShowLogic.TVShow.instance.OnShowFinish += StopRecording;
        }
        else
        {
            ShowLogic.TVShow.instance.OnShowFinish -= StopRecording;
        }
    }
}
