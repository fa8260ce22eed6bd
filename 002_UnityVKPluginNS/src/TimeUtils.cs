/*
 * Converts between DateTime and Unix seconds, measuring the current time against 1970-01-01 in
 * UTC.
 */
using System;

public static class TimeUtils
{
	private static DateTime StartUnixTime()
	{
		// Unix timestamp is seconds past epoch
		return new System.DateTime(1970, 1, 1);
	}

	public static string GetTimeStamp()
	{
		return GetTimeStampAsLong().ToString();
	}

	public static long GetTimeStampAsLong()
	{
		return (long)GetTimeStampAsDouble();
	}

	public static double GetTimeStampAsDouble()
	{
		// The epoch has unspecified Kind and is treated as UTC here; the long conversion truncates
		// fractional seconds.
		return System.DateTime.UtcNow.Subtract(StartUnixTime()).TotalSeconds;
	}

    public static DateTime FromUnixTimestamp(long timestamp)
    {
        return StartUnixTime().AddSeconds(timestamp);
    }

	public static double GetTimeDifference(DateTime startTime) 
	{
		// startTime must be a UTC value, or the difference is off by the local offset.
		return (System.DateTime.UtcNow - startTime).TotalSeconds;
	}
}
