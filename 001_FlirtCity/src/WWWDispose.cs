using System;
using UnityEngine;

/// <summary>
/// Disposes a WWW, logging instead of throwing when its request is in a state that refuses it.
/// </summary>
public static class WWWDispose
{
	public static void SafeDispose(WWW www)
	{
		if (www == null)
			return;
		try
		{
			www.Dispose();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}
}
