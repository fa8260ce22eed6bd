using System.Collections.Generic;
using Communication;
using UnityEngine;

/// <summary>
/// Sends the game's errors and exceptions to the server as crash reports (sysExceptionClient).
/// Each message goes once, at most MAX_REPORTS per run, and only once the server is known, so a
/// failing report cannot feed itself.
/// </summary>
public static class LogListener
{
	private const int MAX_REPORTS = 10;

	private static bool sInited;
	private static bool sSending;
	private static HashSet<string> sSentMessages = new HashSet<string>();

	public static void Init()
	{
		if (sInited)
			return;
		sInited = true;
		Application.logMessageReceived += OnLogMessage;
	}

	private static void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		if (type != LogType.Exception && type != LogType.Error)
			return;
		if (sSending || !RequestURL.serverURLInitialized)
			return;
		if (sSentMessages.Count >= MAX_REPORTS || !sSentMessages.Add(condition))
			return;

		sSending = true;
		try
		{
			SingletonBehaviour<RequestBehaviour>.instance.SendCrashReport(condition, stackTrace);
		}
		finally
		{
			sSending = false;
		}
	}
}
