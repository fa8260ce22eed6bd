using UnityEngine;

/// <summary>
/// Remembers the client version of the last run. When it changed, data kept for the old version
/// (the bundle cache) is dropped.
/// </summary>
public static class VersionChecker
{
	private const string KEY_LAST_VERSION = "last_client_version";

	public static bool versionChanged { get; private set; }

	public static void Check()
	{
		string lastVersion = PlayerPrefs.GetString(KEY_LAST_VERSION, string.Empty);
		versionChanged = lastVersion != FCConsts.clientVersion;
		if (!versionChanged)
			return;

		if (!string.IsNullOrEmpty(lastVersion))
		{
			Debug.Log("[VersionChecker] client version changed from " + lastVersion + " to " + FCConsts.clientVersion);
			ClearBundleCache();
		}
		PlayerPrefs.SetString(KEY_LAST_VERSION, FCConsts.clientVersion);
		PlayerPrefs.Save();
	}

	private static void ClearBundleCache()
	{
		string path = System.IO.Path.Combine(Application.persistentDataPath, "bundles");
		try
		{
			if (System.IO.Directory.Exists(path))
				System.IO.Directory.Delete(path, true);
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}
	}
}
