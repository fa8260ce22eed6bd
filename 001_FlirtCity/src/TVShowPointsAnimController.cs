/*
 * Runs the points tween for one player over a fixed 2 seconds and hands its completion to a single
 * caller callback. It subscribes to the tween's OnComplete for each run and unsubscribes when that
 * event fires.
 */
using UnityEngine;
using Holders;

public class TVShowPointsAnimController : MonoBehaviour 
{
    public const float TARGET_ANIM_POINTS_TIME = 2.0f;

    public ShowAddPointsTween pointsTween;

    private System.Action mOnPointsAnimationEnd;

    public void AnimateAddPoints(int index, int ammo, System.Action onPointsAnimationEnd)
    {
        mOnPointsAnimationEnd = onPointsAnimationEnd;
        pointsTween.OnComplete += OnPointsAnimationEnd;
        pointsTween.AnimateAddPoints(index, ammo, TARGET_ANIM_POINTS_TIME);
    }

    public void Destroy()
    {
        // Removes the handler in case a run is still pending at teardown.
        pointsTween.OnComplete -= OnPointsAnimationEnd;
    }

    public void StopAnimateAddPoints()
    {
        pointsTween.Stop();
    }

    private void OnPointsAnimationEnd()
    {
        // Unsubscribing here ties each subscription to a single completion.
        pointsTween.OnComplete -= OnPointsAnimationEnd;
        // Clearing the callback before calling it keeps a repeated completion from calling it twice.
        if (mOnPointsAnimationEnd != null)
        {
            System.Action onPointsAnimationEnd = mOnPointsAnimationEnd;
            mOnPointsAnimationEnd = null;
            onPointsAnimationEnd.Call();
        }
    }
}
