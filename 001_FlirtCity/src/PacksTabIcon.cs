using UnityEngine;

/// <summary>
/// Icon of the packs tab: a highlight shows while the tab has packs to offer.
/// </summary>
public class PacksTabIcon : MonoBehaviour
{
	public GameObject activeView;
	public GameObject emptyView;

	public void UpdateIcon(bool hasItems)
	{
		if (activeView != null)
			activeView.SetActive(hasItems);
		if (emptyView != null)
			emptyView.SetActive(!hasItems);
	}
}
