using UnityEngine;

/// <summary>
/// Stand-in view for resources the panel has no counter for: labels fly at the panel's depth and
/// no counter changes.
/// </summary>
public class TopPanelMockResourceView : ITopPanelResourceView
{
	public Transform targetTransform
	{
		get { return SingleSceneBehaviour<TopPanel>.instance.animationParent.transform; }
	}

	public void AddDelta(int delta)
	{
	}

	public void OnStartAnimation(int delta)
	{
	}
}
