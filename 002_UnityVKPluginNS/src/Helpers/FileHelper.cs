using System;
using System.IO;
using UnityEngine;

public static class FileHelper
{
	/// <summary>
	/// A relative path is taken under Application.persistentDataPath.
	/// </summary>
	public static string GetFullPath(string path)
	{
		return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
	}

	public static bool WriteToFile(string path, string data)
	{
		try
		{
			string full = GetFullPath(path);
			string dir = Path.GetDirectoryName(full);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(full, data ?? string.Empty);
			return true;
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
	}

	/// <summary>
	/// data is null when the file is missing or unreadable; logErrors reports that.
	/// </summary>
	public static bool ReadFile(string path, out string data, bool logErrors = true)
	{
		data = null;
		try
		{
			string full = GetFullPath(path);
			if (!File.Exists(full))
			{
				if (logErrors) Debug.LogError("[FileHelper] no file " + full);
				return false;
			}
			data = File.ReadAllText(full);
			return true;
		}
		catch (Exception e)
		{
			if (logErrors) Debug.LogException(e);
			return false;
		}
	}
}
