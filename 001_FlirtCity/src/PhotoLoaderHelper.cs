using System;
using UnityEngine;

/// <summary>
/// Loads one picture from a url onto a texture outside a scene object: a hidden loader object does
/// the download and is removed on Dispose.
/// </summary>
public class PhotoLoaderHelper : IDisposable
{
	private UITexture mImage;
	private string mUrl;
	private Action<PhotoLoaderHelper, bool, UITexture> mOnFinish;
	private PhotoLoader mLoader;

	public PhotoLoaderHelper(UITexture image, string url, Action<PhotoLoaderHelper, bool, UITexture> onFinish)
	{
		mImage = image;
		mUrl = url;
		mOnFinish = onFinish;
	}

	public void StartLoading()
	{
		if (mLoader != null)
		{
			return;
		}
		GameObject go = new GameObject("PhotoLoaderHelper");
		mLoader = go.AddComponent<PhotoLoader>();
		mLoader.photo = mImage;
		mLoader.LoadPhoto(mUrl, PhotoLoader.PHOTO_USER, OnLoaded);
	}

	private void OnLoaded()
	{
		if (mOnFinish != null)
		{
			mOnFinish(this, mLoader != null && mLoader.lastLoadSucceeded, mImage);
		}
	}

	public void Dispose()
	{
		mOnFinish = null;
		if (mLoader != null)
		{
			UnityEngine.Object.Destroy(mLoader.gameObject);
			mLoader = null;
		}
	}
}
