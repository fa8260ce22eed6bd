// Stand-in for the Crittercism crash reporting SDK (Android): it keeps the app id, options and user name; nothing is sent.
public static class CrittercismAndroid
{
	private static string sAppID;
	private static CrittercismConfig sConfig;
	private static string sUsername;

	public static bool isInited { get { return sAppID != null; } }
	public static string appID { get { return sAppID; } }
	public static CrittercismConfig config { get { return sConfig; } }
	public static string username { get { return sUsername; } }

	public static void Init(string appID, CrittercismConfig config)
	{
		sAppID = appID;
		sConfig = config;
	}

	public static void SetUsername(string username)
	{
		sUsername = username;
	}
}
