using UnityEngine;

/// <summary>
/// Holds the settings of the Flurry analytics service for the statistics manager. The Flurry SDK is
/// not part of this build, so nothing is sent.
/// </summary>
public class FlurryWrapper : MonoBehaviour
{
	public string androidApiKey;
	public string iosApiKey;
}
