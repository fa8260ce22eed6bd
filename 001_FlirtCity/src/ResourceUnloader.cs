using System;
using UnityEngine;

/// <summary>
/// Frees assets nothing uses any more. Calls in one frame are joined into one unload at the next
/// update; withGC also runs the garbage collector after it.
/// </summary>
public static class ResourceUnloader
{
	private static bool sScheduled;
	private static bool sWithGC;

	public static void UnloadUnusedAssets(bool withGC = true)
	{
		sWithGC |= withGC;
		if (sScheduled)
			return;
		sScheduled = true;
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(Unload);
	}

	private static void Unload()
	{
		bool withGC = sWithGC;
		sScheduled = false;
		sWithGC = false;
		Resources.UnloadUnusedAssets();
		if (withGC)
			GC.Collect();
	}
}
