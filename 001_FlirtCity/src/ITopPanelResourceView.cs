/*
 * Resource display on the top panel that takes value deltas and animation starts.
 */
using UnityEngine;

public interface ITopPanelResourceView {
	Transform targetTransform { get; }
	void AddDelta(int delta);
	void OnStartAnimation(int delta);
}
