// Stand-in for the AppsFlyer analytics SDK: it keeps the events it is given in a list.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public class TrackedEvent
	{
		public string name;
		public Dictionary<string, string> values;
	}

	private const string KEY_USER_ID = "appsflyer.stand-in.uid";

	private static readonly List<TrackedEvent> sEvents = new List<TrackedEvent>();

	public static List<TrackedEvent> trackedEvents { get { return sEvents; } }

	/// <summary>
	/// In this stub the id is ignored, while the AppsFlyer SDK attaches it to the events it
	/// reports.
	/// </summary>
	public static void setCustomerUserID(string customerUserID)
	{
	}

	public static void setCurrencyCode(string currencyCode)
	{
	}

	public static void trackAppLaunch()
	{
		Track("app_launch", new Dictionary<string, string>());
	}

	public static void trackEvent(string eventName, string eventValue)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		if (!string.IsNullOrEmpty(eventValue))
			values.Add("value", eventValue);
		Track(eventName, values);
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Track(eventName, new Dictionary<string, string>(eventValues ?? new Dictionary<string, string>()));
	}

	/// <summary>The install's id: made once and kept with the player's prefs.</summary>
	public static string GetUserId()
	{
		string id = PlayerPrefs.GetString(KEY_USER_ID, string.Empty);
		if (string.IsNullOrEmpty(id))
		{
			id = System.Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(KEY_USER_ID, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	/// <summary>
	/// Events only go into this in-memory list here; the AppsFlyer SDK sends them to its servers.
	/// </summary>
	private static void Track(string eventName, Dictionary<string, string> values)
	{
		sEvents.Add(new TrackedEvent { name = eventName, values = values });
	}
}
