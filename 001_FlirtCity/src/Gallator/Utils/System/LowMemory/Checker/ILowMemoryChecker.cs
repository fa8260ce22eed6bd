/*
 * Exposes a current memory level as an EMemoryLevel value.
 */
namespace Gallator.Utils.System.LowMemory.Checker
{
	public interface ILowMemoryChecker
	{
		EMemoryLevel memoryLevel { get; }
	}
}
