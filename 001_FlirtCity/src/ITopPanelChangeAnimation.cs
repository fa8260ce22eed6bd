/*
 * A running top-panel animation with a progress value, a completion event and early termination.
 */
using System;

public interface ITopPanelChangeAnimation {
	float animProgress { get; }
	event Action<ITopPanelChangeAnimation> OnComplete;
	void Terminate();
}
