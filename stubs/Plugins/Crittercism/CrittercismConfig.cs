// Stand-in for the Crittercism crash reporting SDK: the options given at start.
public class CrittercismConfig
{
	private bool mLogcatReportingEnabled;

	public bool logcatReportingEnabled { get { return mLogcatReportingEnabled; } }

	public void SetLogcatReportingEnabled(bool enabled)
	{
		mLogcatReportingEnabled = enabled;
	}
}
