// Stand-in for the Crittercism crash reporting SDK (Android): nothing is kept or sent.
public static class CrittercismAndroid
{
	public static void Init(string appID, CrittercismConfig config)
	{
	}

	public static void SetUsername(string username)
	{
	}
}
