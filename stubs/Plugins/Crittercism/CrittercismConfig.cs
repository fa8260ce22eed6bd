// Stand-in for the Crittercism crash reporting SDK: the options given at start (nothing reads them here).
public class CrittercismConfig
{
	public void SetLogcatReportingEnabled(bool enabled)
	{
	}
}
