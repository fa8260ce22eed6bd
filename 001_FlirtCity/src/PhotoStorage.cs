using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Photos already downloaded in this session, by url, so a photo shown again is not fetched
/// again. Emptied on restart.
/// </summary>
public class PhotoStorage : Singleton<PhotoStorage>, IDataContainer
{
	private Dictionary<string, Texture2D> mPhotos = new Dictionary<string, Texture2D>();

	public bool TryGetPhoto(string url, out Texture2D photo)
	{
		photo = null;
		return !string.IsNullOrEmpty(url) && mPhotos.TryGetValue(url, out photo) && photo != null;
	}

	public void AddPhoto(string url, Texture2D photo)
	{
		if (string.IsNullOrEmpty(url) || photo == null)
			return;
		mPhotos[url] = photo;
	}

	public void Reset()
	{
		mPhotos.Clear();
	}
}
