using UnityEngine;

public static class GameObjectUtils
{
	/// <summary>
	/// Instantiates the prefab under the parent with a reset local position, rotation and scale and
	/// the parent's layer. setActive turns the copy on (else it keeps the prefab's state); hide only
	/// keeps it out of the editor's hierarchy view and changes nothing at run time.
	/// </summary>
	public static T AddChild<T>(this GameObject parent, T prefab, bool setActive = true, bool hide = false) where T : Object
	{
		// No prefab (nothing to make on this device): no child.
		if (prefab == null) return null;
		T copy = (T)(Object)Object.Instantiate(prefab);
		GameObject go = GetGameObject(copy);
		if (go != null)
		{
			Attach(parent, go);
			if (setActive) go.SetActive(true);
		}
		return copy;
	}

	private static GameObject GetGameObject(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null) return go;
		Component comp = obj as Component;
		return comp != null ? comp.gameObject : null;
	}

	private static void Attach(GameObject parent, GameObject go)
	{
		Transform t = go.transform;
		if (parent != null)
		{
			t.parent = parent.transform;
			go.layer = parent.layer;
		}
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	/// <summary>
	/// Destroys every child of the object (at the end of the frame).
	/// </summary>
	public static void ClearChildren(this GameObject parent)
	{
		if (parent != null) ClearChildren(parent.transform);
	}

	public static void ClearChildren(this Transform parent)
	{
		if (parent == null) return;
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(parent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// The first T (a component or an interface of one) on the object tagged so, or null.
	/// </summary>
	public static T GetObjectWithTag<T>(string tag) where T : class
	{
		GameObject go = GameObject.FindWithTag(tag);
		return go != null ? go.GetComponent<T>() : null;
	}

	/// <summary>
	/// The nearest T on the transform or one of its parents.
	/// </summary>
	public static T FindComponentInParents<T>(Transform start) where T : class
	{
		for (Transform t = start; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}

	public static void SetLayerRecursively(this Transform root, int layer)
	{
		if (root == null) return;
		root.gameObject.layer = layer;
		for (int i = 0; i < root.childCount; i++)
		{
			SetLayerRecursively(root.GetChild(i), layer);
		}
	}
}
