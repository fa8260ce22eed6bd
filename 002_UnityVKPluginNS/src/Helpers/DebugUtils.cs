using System;
using UnityEngine;

public static class DebugUtils
{
	/// <summary>
	/// Reports a message as an exception without throwing it.
	/// </summary>
	public static void LogException(string message)
	{
		Debug.LogException(new Exception(message));
	}
}
