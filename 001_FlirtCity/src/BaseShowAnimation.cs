/*
 * Base for show animations: AnimEnd raises OnAnimationFinish for whoever listens.
 */
using UnityEngine;

public class BaseShowAnimation : MonoBehaviour
{
    public event System.Action OnAnimationFinish;

    public void AnimEnd()
    {
        OnAnimationFinish.Call();
    }
}
