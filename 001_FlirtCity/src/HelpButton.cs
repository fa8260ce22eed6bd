/*
 * Drives one help button, shown colored and animated only in the Idle state. Clicking it in Idle
 * starts the click animation and sets a lock that makes later state refreshes return early.
 * EndHelpAnim, and Terminate through it, clears the lock and refreshes the data. LaunchFlyAnim
 * flies itemToAnim along a random three-point curve from its saved start towards the friend bot,
 * and Update advances it each frame over 0.6 seconds. LaunchFlyAnim relies on the start transform
 * and position captured on the first click, so OnClick must run first.
 */
using UnityEngine;

public class HelpButton : BaseHelpButton
{
    private static readonly Color NORMAL_COLOR = Color.white;
    /// <summary>
    /// Each color channel is 130/255, about 0.51, with full alpha.
    /// </summary>
    private static readonly Color DISABLED_COLOR = new Color(130f / 255f, 130f / 255f, 130f / 255f, 1f);

    private const float MIDDLE_POINT_HALF_COEF = 0.31f;

    /// <summary>
    /// The curve's middle point lies between 19% and 81% of the way from start to target on each
    /// axis.
    /// </summary>
    private const float MIDDLE_START_COEF = 0.19f;
    private const float MIDDLE_END_COEF   = 0.81f;

    public Animator    animator;
    public GameObject  checkSprite;
    public UISprite    background;
    public UIButton    button;
    public GameObject  itemToAnim;

    private PathAnimator pathAnimator;

    public PathRandDiapasones randDiapasones;
    /// <summary>
    /// Counts seconds since the flight began and is clamped to flyAnimDuration.
    /// </summary>
    float flyAnimProgress;
    bool isFlyAnimInProgress;
    float flyAnimDuration = 0.6f;
    /// <summary>
    /// Makes the start position be captured only on the first click, so every later click and
    /// flight restarts from that same spot.
    /// </summary>
    bool firstLaunch = true;

    private Transform mItemToAnimTransf;
    private Vector3    mStartPosition;
    /// <summary>
    /// Set by OnClick and cleared only in ResetAnimation; while it is true, UpdateData and
    /// OnUpdateState do nothing.
    /// </summary>
    private bool       mIsAnimInProgress;

    protected override void OnShowDataStart()
    {
        ResetAnimation();
    }

    private void UpdateStartPos()
    {
        mItemToAnimTransf = itemToAnim.transform;
        mStartPosition    = mItemToAnimTransf.position;
    }

    public override void UpdateData(bool isWanted)
    {
        if (mIsAnimInProgress) {
            return;
        }

        base.UpdateData(isWanted);
    }

    protected override void OnUpdateState()
    {
        if (mIsAnimInProgress) {
            return;
        }

        // Rebinds an uninitialized animator before any parameter is set on it.
        if (!animator.isInitialized) {
            animator.Rebind();
        }
        bool isIdle = state == State_E.Idle;
        animator.SetBool("IsActive", isIdle);
        checkSprite.SetActive(state == State_E.Helped);

        // Only Idle gets white; any other state greys out both the background and the icon.
        background.color = isIdle ? NORMAL_COLOR : DISABLED_COLOR;
        icon.color       = isIdle ? NORMAL_COLOR : DISABLED_COLOR;
    }

    protected override void OnClick()
    {
        if (state != State_E.Idle) {
            return;
        }

        mIsAnimInProgress = true;

        if (firstLaunch) {
            UpdateStartPos();
            firstLaunch = false;
        }

        animator.SetTrigger("OnClick");
        // Snaps the item back to its saved start before the click animation plays.
        mItemToAnimTransf.position = mStartPosition;

        base.OnClick();

        checkSprite.SetActive(false);
        wantFlag.SetActive(false);
    }

    public void LaunchFlyAnim()
    {
        // Created on the first flight and reused for every later one.
        if (pathAnimator == null)
        {
            pathAnimator = new PathAnimator(itemToAnim, randDiapasones, true);
        }

        mItemToAnimTransf.position = mStartPosition;

        // Projects the friend bot through the bot camera to screen space, then back into the UI
        // camera's world space.
        Vector3 screenSpace = mBotCamera.WorldToScreenPoint(mFriendBotTransf.position);
        Vector3 vec         = mUiCamera.ScreenToWorldPoint(screenSpace);

        // Each axis is multiplied by s*(1-s)+s, where s is the bot camera's orthographicSize; with
        // s = 0.5 the factor is 0.25+0.5 = 0.75.
        float _x = vec.x * mBotCamera.orthographicSize * (1.0f - mBotCamera.orthographicSize) + vec.x * mBotCamera.orthographicSize;
        float _y = vec.y * mBotCamera.orthographicSize * (1.0f - mBotCamera.orthographicSize) + vec.y * mBotCamera.orthographicSize;
        vec = new Vector3(_x, _y, vec.z);

        pathAnimator.StartAnimation(GeneratePath(mStartPosition, vec));

        flyAnimProgress = 0f;
        isFlyAnimInProgress = true;
    }

    public void EndHelpAnim()
    {
        ResetAnimation();
        // ResetAnimation runs first, because UpdateData would return early while the lock is still
        // set.
        UpdateData(mIsWanted);
    }

    public override void Terminate()
    {
        EndHelpAnim();
    }

    private void ResetAnimation()
    {
        mIsAnimInProgress = false;
        // Clears a pending click trigger so it cannot fire after the reset.
        animator.ResetTrigger("OnClick");
        animator.SetTrigger("Reset");
    }

    void Update()
    {
        if (!isFlyAnimInProgress)
        {
            return;
        }

        flyAnimProgress += Time.deltaTime;
        if (flyAnimProgress >= flyAnimDuration)
        {
            // Clamping makes the last OnUpdate call receive exactly 1.
            flyAnimProgress = flyAnimDuration;
            isFlyAnimInProgress = false;
        }

        // Progress is passed as a fraction, for example 0.3 s / 0.6 s = 0.5.
        pathAnimator.OnUpdate(flyAnimProgress / flyAnimDuration);
    }

    private Vector3[] GeneratePath(Vector3 a_from, Vector3 a_to)
    {
        Vector3[] path = new Vector3[3];
        path[0] = a_from;
        path[2] = a_to;
        // The x and y fractions are drawn separately, so the curve bends off the straight line;
        // path[1].z keeps its default of 0.
        path[1].x = Mathf.Lerp(path[0].x, path[2].x, Random.Range(MIDDLE_START_COEF, MIDDLE_END_COEF));
        path[1].y = Mathf.Lerp(path[0].y, path[2].y, Random.Range(MIDDLE_START_COEF, MIDDLE_END_COEF));

        return path;
    }
}
