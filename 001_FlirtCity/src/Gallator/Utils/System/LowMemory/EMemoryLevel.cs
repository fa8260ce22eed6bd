/*
 * Memory levels ordered by value, so Low (0) compares below High (3).
 */
namespace Gallator.Utils.System.LowMemory
{
	public enum EMemoryLevel
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 3
	}
}
