// Stand-in for the Google Analytics (v3) plug-in component: it keeps the sessions and screens it is given in a list.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;
	public string bundleVersion;

	private readonly List<string> mEvents = new List<string>();

	/// <summary>What was logged, in order: "session start", "session stop" and "screen: name".</summary>
	public List<string> loggedEvents { get { return mEvents; } }

	public void StartSession()
	{
		mEvents.Add("session start");
	}

	public void StopSession()
	{
		mEvents.Add("session stop");
	}

	public void LogScreen(string title)
	{
		mEvents.Add("screen: " + title);
	}
}
