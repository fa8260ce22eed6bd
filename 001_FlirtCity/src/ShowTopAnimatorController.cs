/*
 * Turns the WaitForOponents and UnhideEnd calls into the OnWaitForOponents and OnAnimEnd events.
 */
using UnityEngine;
using Holders;

public class ShowTopAnimatorController : MonoBehaviour 
{
    public event System.Action OnWaitForOponents;
    public event System.Action OnAnimEnd;

    public void WaitForOponents()
    {
        OnWaitForOponents.Call();
    }

    public void UnhideEnd()
    {
        OnAnimEnd.Call();
    }
}
