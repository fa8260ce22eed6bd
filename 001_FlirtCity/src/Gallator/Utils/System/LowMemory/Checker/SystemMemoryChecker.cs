/*
 * Maps the system memory size to a level by fixed thresholds; a size of zero or less counts as
 * Normal.
 */
using UnityEngine;

namespace Gallator.Utils.System.LowMemory.Checker
{
	/// <summary>
	/// Memory level from the device's system memory size (MB).
	/// </summary>
	public class SystemMemoryChecker : ILowMemoryChecker
	{
		private const int LOW_LIMIT = 768;
		private const int BELOW_NORMAL_LIMIT = 1024;
		private const int NORMAL_LIMIT = 2048;

		public EMemoryLevel memoryLevel
		{
			get
			{
				int size = SystemInfo.systemMemorySize;
				if (size <= 0)
					return EMemoryLevel.Normal;
				// E.g. 1000 MB is not below 768 but is below 1024, so it gives BelowNormal; 4096
				// MB gives High.
				if (size < LOW_LIMIT)
					return EMemoryLevel.Low;
				if (size < BELOW_NORMAL_LIMIT)
					return EMemoryLevel.BelowNormal;
				if (size < NORMAL_LIMIT)
					return EMemoryLevel.Normal;
				return EMemoryLevel.High;
			}
		}
	}
}
