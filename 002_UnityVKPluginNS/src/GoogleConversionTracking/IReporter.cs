/*
 * Contract for reporting conversions by ID, label and value, and for toggling automated usage
 * reporting per ID.
 */
namespace GoogleConversionTracking
{
	public interface IReporter
	{
		void ReportWithConversionID( string conversionID, string label, string value, bool isRepeatable );

		void EnableAutomatedUsageReportingWithConversionID( string conversionID );

		void DisableAutomatedUsageReportingWithConversionID( string conversionID );
	}
}
