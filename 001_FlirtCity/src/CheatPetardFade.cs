/*
 * Shows its object only while the fade animation plays. Run activates the object and plays the
 * animation, and the animation's completion calls the callback once and hides the object again.
 * Terminate hides it without calling the callback.
 */
using UnityEngine;
using Holders;

public class CheatPetardFade : MonoBehaviour
{
    public Animation animationObject;
    private System.Action m_OnComplete;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Run(System.Action onComplete)
    {
        m_OnComplete = onComplete;

        gameObject.SetActive(true);

        animationObject.Play();
    }

    public void Terminate()
    {
        animationObject.Stop();
        clear();
    }

    private void OnAnimationComplete()
    {
        m_OnComplete.Call();
        clear();
    }

    private void clear()
    {
        m_OnComplete = null;
        gameObject.SetActive(false);
    }
}
