using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a player's photo on a texture: the default picture of the player type at once, then the
/// photo from its url once it is downloaded (or taken from the photos already downloaded). Loads
/// go through PhotoLoaderManager, which limits how many run at a time.
/// </summary>
public class PhotoLoader : MonoBehaviour
{
	public const int PHOTO_MALE = 0;
	public const int PHOTO_FEMALE = 1;
	public const int PHOTO_USER = 2;

	public UITexture photo;
	/// <summary>
	/// Default pictures by player type: male, female, user.
	/// </summary>
	public Texture2D[] defaultPhotos;

	private string mUrl;
	private int mType;
	private Action mOnFinish;
	private PhotoLoaderCommand mCommand;
	private int mLoadId;

	/// <summary>
	/// Whether the last load ended with the downloaded photo shown.
	/// </summary>
	public bool lastLoadSucceeded { get; private set; }

	public bool isLoading
	{
		get { return mCommand != null; }
	}

	public void LoadPhoto(string url, int type, Action onFinish = null)
	{
		CancelQueued();

		mUrl = url;
		mType = type;
		mOnFinish = onFinish;
		lastLoadSucceeded = false;
		ShowDefaultPhoto();

		Texture2D cached;
		if (string.IsNullOrEmpty(url))
		{
			Finish();
			return;
		}
		if (Singleton<PhotoStorage>.instance.TryGetPhoto(url, out cached))
		{
			SetTexture(cached);
			lastLoadSucceeded = true;
			Finish();
			return;
		}

		mCommand = new PhotoLoaderCommand(this);
		Singleton<PhotoLoaderManager>.instance.LoadPhoto(mCommand);
	}

	/// <summary>
	/// Run by the manager when this loader's turn comes; managerDone is called once the load ends.
	/// </summary>
	public void StartLoadPhoto(Action managerDone)
	{
		if (!gameObject.activeInHierarchy)
		{
			mCommand = null;
			SaveCalls.Call(managerDone);
			Finish();
			return;
		}
		mLoadId++;
		StartCoroutine(Download(mUrl, mLoadId, managerDone));
	}

	public void ShowDefaultPhoto()
	{
		Texture2D def = null;
		if (defaultPhotos != null && mType >= 0 && mType < defaultPhotos.Length)
		{
			def = defaultPhotos[mType];
		}
		SetTexture(def);
	}

	private IEnumerator Download(string url, int loadId, Action managerDone)
	{
		WWW www = new WWW(url);
		yield return www;

		mCommand = null;
		SaveCalls.Call(managerDone);

		// A newer LoadPhoto replaced this one while it ran.
		if (loadId != mLoadId || url != mUrl)
		{
			www.Dispose();
			yield break;
		}

		if (string.IsNullOrEmpty(www.error))
		{
			Texture2D texture = www.texture;
			Singleton<PhotoStorage>.instance.AddPhoto(url, texture);
			SetTexture(texture);
			lastLoadSucceeded = true;
		}
		else
		{
			Debug.LogWarning("[PhotoLoader] can't load " + url + ": " + www.error);
		}
		www.Dispose();
		Finish();
	}

	private void SetTexture(Texture2D texture)
	{
		if (photo != null)
		{
			photo.mainTexture = texture;
		}
	}

	private void Finish()
	{
		Action onFinish = mOnFinish;
		mOnFinish = null;
		SaveCalls.Call(onFinish);
	}

	private void CancelQueued()
	{
		if (mCommand != null)
		{
			Singleton<PhotoLoaderManager>.instance.RemovePhoto(mCommand);
			mCommand = null;
		}
		mLoadId++;
	}

	private void OnDestroy()
	{
		CancelQueued();
	}
}
