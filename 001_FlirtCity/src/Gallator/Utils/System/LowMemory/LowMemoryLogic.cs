using Gallator.Utils.System.LowMemory.Checker;
using UnityEngine;

namespace Gallator.Utils.System.LowMemory
{
	/// <summary>
	/// Finds the device's memory level once at start. On a low-memory device the player is told
	/// once per run that the game may be slow.
	/// </summary>
	public static class LowMemoryLogic
	{
		private const string MESSAGE_KEY = "ET_LOW_MEMORY_WARNING";

		private static ILowMemoryChecker sChecker;
		private static bool sMessageShown;

		public static EMemoryLevel memoryLevel { get; private set; }

		public static void Init()
		{
			Init(new SystemMemoryChecker());
		}

		public static void Init(ILowMemoryChecker checker)
		{
			sChecker = checker;
			memoryLevel = sChecker.memoryLevel;
			Debug.Log("[LowMemoryLogic] memory level: " + memoryLevel);
		}

		public static bool isLowMemory { get { return memoryLevel == EMemoryLevel.Low; } }

		public static void ShowMessageIfNeeded()
		{
			if (!isLowMemory || sMessageShown)
				return;
			sMessageShown = true;
			winSystem.WinHelper.ShowInfoMessage(MESSAGE_KEY);
		}
	}
}
