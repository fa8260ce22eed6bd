using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of a prefab: GetObject hands out a free copy (or makes one) switched on;
/// ReturnObject switches it off and keeps it for the next GetObject.
/// </summary>
public class PrefabPool<T> where T : Component
{
	protected readonly T mPrefab;
	protected readonly List<T> mFree = new List<T>();
	protected readonly List<T> mUsed = new List<T>();

	public PrefabPool(T prefab)
	{
		mPrefab = prefab;
	}

	public T GetObject()
	{
		T obj = null;
		while (mFree.Count > 0 && obj == null)
		{
			obj = mFree[mFree.Count - 1];
			mFree.RemoveAt(mFree.Count - 1);
		}
		if (obj == null) obj = Create();
		obj.gameObject.SetActive(true);
		mUsed.Add(obj);
		return obj;
	}

	public void ReturnObject(T obj)
	{
		if (obj == null) return;
		mUsed.Remove(obj);
		obj.gameObject.SetActive(false);
		OnReturn(obj);
		if (!mFree.Contains(obj)) mFree.Add(obj);
	}

	/// <summary>
	/// Destroys every copy this pool made, free or handed out.
	/// </summary>
	public void Clear()
	{
		foreach (T obj in mFree) if (obj != null) Object.Destroy(obj.gameObject);
		foreach (T obj in mUsed) if (obj != null) Object.Destroy(obj.gameObject);
		mFree.Clear();
		mUsed.Clear();
	}

	protected virtual T Create()
	{
		return (T)(Object)Object.Instantiate(mPrefab);
	}

	protected virtual void OnReturn(T obj) { }
}
