/*
 * Shows a record button that follows a video recorder's state. Init removes the button if there is
 * no controller or recording is unsupported. Otherwise it shows the button, syncs it to the
 * current state and subscribes to state changes; OnDestroy unsubscribes.
 */
using UnityEngine;

public class RecordVideoButton : MonoBehaviour {
	public enum RecState
	{
		Stopped,
		Recording
	}

	public VideoRecordingController controller;
	public Animator animator;
	public UILabel label;
	/// <summary>
	/// Holds the last state animated, so a repeated notification of the same state only logs a
	/// warning.
	/// </summary>
	public RecState state;

	private const string STOPPED_TRIGGER="Stopped";
	private const string RECORDING_TRIGGER="Recording";

	public void Init()
	{
		if(controller==null || !controller.isSupported)
		{
			Destroy(gameObject);
			return;
		}
		gameObject.SetActive(true);
		UpdateButtonState(controller.recordInProgress);
		controller.OnRecorderStateChanged+=UpdateButtonState;
	}

	public void OnRecButtonClick()
	{
		if(!controller.recordInProgress)
		{
			// Clicks never change the button directly; it changes only when the controller reports
			// the new state through the event.
			controller.StartRecording();
		}
		else
		{
			controller.DiscardRecording();
		}
	}

	void OnDestroy()
	{
		if(controller!=null)
		{
			// Unsubscribing keeps the controller from calling UpdateButtonState on a destroyed
			// button.
			controller.OnRecorderStateChanged-=UpdateButtonState;
		}
	}
	
	void UpdateButtonState(bool newState)
	{
		if(newState) //recording
		{
			switch(state)
			{
			case RecState.Stopped:
				state=RecState.Recording;
				animator.SetTrigger(RECORDING_TRIGGER);
				break;
			default:
				Debug.LogWarning("Button already in recording state");
				break;
			}
		}
		else
		{
			switch(state)
			{
			case RecState.Recording:
				state=RecState.Stopped;
				animator.SetTrigger(STOPPED_TRIGGER);
				break;
			default:
				Debug.LogWarning("Button already in stopped state");
				break;
			}
		}
	}
}
