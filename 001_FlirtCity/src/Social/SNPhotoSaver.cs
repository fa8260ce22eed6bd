using System;
using System.IO;
using UnityEngine;

namespace Social
{
	/// <summary>
	/// Keeps a screenshot for posting: the picture is written under the persistent data path and
	/// its file path handed to the callback. A cleared callback is not called.
	/// </summary>
	public static class SNPhotoSaver
	{
		const string FILE_NAME = "share_photo.png";

		static Action<string> sCallback;

		public static void Save(byte[] pngImageData, Action<string> onSaved)
		{
			sCallback = onSaved;

			string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
			try
			{
				File.WriteAllBytes(path, pngImageData ?? new byte[0]);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				path = null;
			}

			Action<string> callback = sCallback;
			sCallback = null;
			if (path != null)
				SaveCalls.Call(callback, path);
		}

		public static void ClearCallback()
		{
			sCallback = null;
		}
	}
}
