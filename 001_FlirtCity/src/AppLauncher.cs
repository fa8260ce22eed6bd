// Stands in for the platform call that opens the device's system settings (Android intent).
using UnityEngine;

/// <summary>
/// Opens other apps or system screens from the game.
/// </summary>
public static class AppLauncher
{
	public static void OpenDeviceSettings()
	{
		Debug.Log("[AppLauncher] open device settings");
	}
}
