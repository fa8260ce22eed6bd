using System;
using UnityEngine;

/// <summary>
/// Null-safe invocation of callbacks: Call does nothing for a null delegate; CallAndCatch also
/// logs an exception thrown by the callback instead of passing it on.
/// </summary>
public static class SaveCalls
{
	public static void Call(this Action a_call)
	{
		if (a_call != null)
			a_call();
	}

	public static void Call<T>(this Action<T> a_call, T a_arg)
	{
		if (a_call != null)
			a_call(a_arg);
	}

	public static void Call<T1, T2>(this Action<T1, T2> a_call, T1 a_arg1, T2 a_arg2)
	{
		if (a_call != null)
			a_call(a_arg1, a_arg2);
	}

	public static void CallAndCatch<T>(this Action<T> a_call, T a_arg)
	{
		try
		{
			Call(a_call, a_arg);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}
}
