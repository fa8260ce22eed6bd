/*
 * Produces a per-install session id and adds it to outgoing JSON. GetValue caches it in a static
 * field, otherwise reads it from PlayerPrefs, otherwise hashes the device identifier plus the
 * current UTC ticks and saves the result, so later launches reuse it.
 */
using SimpleJSON;
using System;
using System.Text;
using UnityEngine;

public static class DeviceSessionID
{
	// Properties & Variables.
	private const string KEY_DEVICE_SESSION_ID = "device_session_id";
	private const string KEY_SAVE_PREFS = "device_session_id";
	private static string sValue;

	// Public methods.
	public static void AddToJSON(JSONClass json)
	{
		json.Add(KEY_DEVICE_SESSION_ID, GetValue());
	}

	// This method always return the same device session id once it has been saved.
	public static string GetValue()
	{
		if (string.IsNullOrEmpty(sValue))
		{
			if (PlayerPrefs.HasKey(KEY_DEVICE_SESSION_ID))
			{
				sValue = PlayerPrefs.GetString(KEY_SAVE_PREFS, null);
			}
			if (string.IsNullOrEmpty(sValue))
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(SystemInfo.deviceUniqueIdentifier);
				// The tick count makes each newly generated id differ from earlier ones, including
				// on the same device after the saved prefs are cleared.
				stringBuilder.Append(DateTime.UtcNow.Ticks);
				sValue = HashUtils.MD5Hash(stringBuilder.ToString());

				PlayerPrefs.SetString(KEY_SAVE_PREFS, sValue);
				PlayerPrefs.Save();
			}
		}
		return sValue;
	}
}
