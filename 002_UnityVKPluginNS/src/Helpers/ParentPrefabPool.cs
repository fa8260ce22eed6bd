using UnityEngine;

/// <summary>
/// A prefab pool whose copies are made under a parent object and go back under it when returned.
/// setActive and hide are passed to GameObjectUtils.AddChild when a copy is made.
/// </summary>
public class ParentPrefabPool<T> : PrefabPool<T> where T : Component
{
	private readonly GameObject mParent;
	private readonly bool mSetActive;
	private readonly bool mHide;

	public ParentPrefabPool(GameObject parent, T prefab, bool setActive = true, bool hide = false)
		: base(prefab)
	{
		mParent = parent;
		mSetActive = setActive;
		mHide = hide;
	}

	/// <summary>
	/// Takes back every handed-out copy.
	/// </summary>
	public void Flush()
	{
		T[] used = mUsed.ToArray();
		foreach (T obj in used) ReturnObject(obj);
	}

	protected override T Create()
	{
		return GameObjectUtils.AddChild(mParent, mPrefab, mSetActive, mHide);
	}

	protected override void OnReturn(T obj)
	{
		if (mParent != null && obj.transform.parent != mParent.transform)
		{
			obj.transform.parent = mParent.transform;
		}
	}
}
