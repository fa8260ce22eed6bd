using System;

/// <summary>
/// A device screen recorder (a plug-in the engine hands in from a prefab): whether it can record
/// here, the recording state and its changes, and start, stop (keeping the clip for sharing,
/// with whether the user won) or discard.
/// </summary>
public interface IVideoRecorder
{
	bool IsRecorderAvailable { get; }
	bool IsRecording { get; }

	event Action<bool> OnStateChange;

	void StartRecording();
	void StopRecording(bool userWon);
	void Discard();
	void ClearState();
}
