namespace Gallator.Utils.System.LowMemory
{
	/// <summary>
	/// Limits that follow the memory level found by LowMemoryLogic: how much texture memory the
	/// cached sprite collections may keep.
	/// </summary>
	public static class LowMemorySettings
	{
		private const int MB = 1024 * 1024;

		public static int collectionsMemoryLimit { get; private set; }

		public static void Init()
		{
			switch (LowMemoryLogic.memoryLevel)
			{
				case EMemoryLevel.Low:
					collectionsMemoryLimit = 24 * MB;
					break;
				case EMemoryLevel.BelowNormal:
					collectionsMemoryLimit = 48 * MB;
					break;
				case EMemoryLevel.Normal:
					collectionsMemoryLimit = 96 * MB;
					break;
				default:
					collectionsMemoryLimit = 160 * MB;
					break;
			}
		}
	}
}
