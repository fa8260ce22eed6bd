/*
 * Runs the top panel path animation once at start, from one transform's position to another, with
 * a fixed coin sprite and deltaCount. DelayRunAnimation ignores its argument and queues another
 * run on the event dispatcher.
 */
using UnityEngine;

public class TestTopPanelAnimation : MonoBehaviour 
{
	public Transform fromTarget;
	public Transform toTarget;
	public TopPanelPathAnimation pathAnimation;
	public int deltaCount;

	void Start () 
	{
		RunAnimation ();
	}

	void DelayRunAnimation(TopPanelPathAnimation a_pathAnimation)
	{
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(RunAnimation, false);
	}

	void RunAnimation()
	{
		pathAnimation.RunAnimation (fromTarget.position, toTarget.position, "coin_gold_phone", deltaCount);
	}
}
