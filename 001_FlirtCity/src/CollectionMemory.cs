using System.Collections.Generic;
using Gallator.Utils.System.LowMemory;

/// <summary>
/// Decides which cached sprite collections go. At a scene unload every collection that may be
/// deleted goes; otherwise the least recently drawn deletable ones go until the cache fits the
/// memory limit.
/// </summary>
public class CollectionMemory
{
	public List<KeyValuePair<string, CollectionData>> GetCollectionsToDelete(Dictionary<string, CollectionData> collections, bool sceneUnloading)
	{
		List<KeyValuePair<string, CollectionData>> result = new List<KeyValuePair<string, CollectionData>>();
		List<KeyValuePair<string, CollectionData>> candidates = new List<KeyValuePair<string, CollectionData>>();
		int totalSize = 0;
		foreach (KeyValuePair<string, CollectionData> pair in collections)
		{
			totalSize += pair.Value.textureMemorySize;
			if (pair.Value.CanBeDeleted(sceneUnloading))
				candidates.Add(pair);
		}

		if (sceneUnloading)
			return candidates;

		int limit = LowMemorySettings.collectionsMemoryLimit;
		if (limit <= 0 || totalSize <= limit)
			return result;

		candidates.Sort((a, b) => a.Value.usageCounter.CompareTo(b.Value.usageCounter));
		foreach (KeyValuePair<string, CollectionData> pair in candidates)
		{
			if (totalSize <= limit)
				break;
			result.Add(pair);
			totalSize -= pair.Value.textureMemorySize;
		}
		return result;
	}
}
