/*
 * Animates a clickable bubble through an Animator. Clicks are ignored while a click animation
 * runs, and the bubble resets after a random delay whenever it is enabled.
 */
using UnityEngine;

public class TVShowButtonBubble : MonoBehaviour 
{
    public Animator animator;
    public ParticleSystem explosionParticles;

    private bool mAnimationInProgress;

    public event System.Action OnAnimEnd;

    private void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        // Removing the pending call first keeps at most one reset queued; the delay is random
        // between 0.1 and 1 s.
        Singleton<Timer>.instance.Remove(ResetAnim);
        Singleton<Timer>.instance.AddDelayCall(ResetAnim, Random.Range(0.1f, 1f));
    }

    private void ResetAnim()
    {
        if (animator != null)
        {
            animator.SetTrigger("Reset");
            mAnimationInProgress = false;
        }
    }

    private void OnDestroy()
    {
        // Cancels the pending reset so the timer does not call into a destroyed object.
        Singleton<Timer>.instance.Remove(ResetAnim);
    }

    public void Click()
    {
        if (mAnimationInProgress)
        {
            return;
        }
        if (animator != null)
        {
            animator.SetTrigger("OnClick");
            mAnimationInProgress = true;
        }
        else
        {
            Debug.LogWarning("[Bubble] OnClick");
        }
    }

    public void LaunchExplosionParticles()
    {
        explosionParticles.Play();
    }

    public void AnimEnd()
    {
        OnAnimEnd.Call();
        mAnimationInProgress = false;
    }
}
