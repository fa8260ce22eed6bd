using GoogleConversionTracking;
using UnityEngine;

/// <summary>
/// Reports the install conversion once per device and turns on usage reporting. The reporter is
/// the platform's; without one, reports only go to the log.
/// </summary>
public static class FCGoogleConversionTracking
{
	private const string CONVERSION_ID = "YOUR_CONVERSION_ID";
	private const string INSTALL_LABEL = "YOUR_INSTALL_LABEL";
	private const string KEY_INSTALL_REPORTED = "conversion_install_reported";

	private static IReporter sReporter;

	public static void Init()
	{
		Init(new LogReporter());
	}

	public static void Init(IReporter reporter)
	{
		sReporter = reporter;
		sReporter.EnableAutomatedUsageReportingWithConversionID(CONVERSION_ID);
		if (PlayerPrefs.GetInt(KEY_INSTALL_REPORTED, 0) == 1)
			return;
		sReporter.ReportWithConversionID(CONVERSION_ID, INSTALL_LABEL, "0", false);
		PlayerPrefs.SetInt(KEY_INSTALL_REPORTED, 1);
		PlayerPrefs.Save();
	}

	private class LogReporter : IReporter
	{
		public void ReportWithConversionID(string conversionID, string label, string value, bool isRepeatable)
		{
			Debug.Log("[FCGoogleConversionTracking] report " + label + " = " + value);
		}

		public void EnableAutomatedUsageReportingWithConversionID(string conversionID)
		{}

		public void DisableAutomatedUsageReportingWithConversionID(string conversionID)
		{}
	}
}
