/*
 * Instantiates the window prefab that a subclass supplies as a child of this object on first
 * request, then returns that cached copy. If the copy is destroyed, the next call makes a new one.
 */
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// Registers a window that lives in a prefab: the first GetWindowInstance creates it from the
	/// prefab under this object and keeps it.
	/// </summary>
	public abstract class WindowToRegister : BaseWindowToRegister
	{
		private BaseWindow mWindowInstance;

		protected abstract BaseWindow GetWindowPrefab();

		protected virtual bool resetTransform { get { return true; } }

		protected virtual bool setLayerRecursive { get { return false; } }

		public override BaseWindow GetWindowInstance()
		{
			if (mWindowInstance != null)
				return mWindowInstance;

			BaseWindow prefab = GetWindowPrefab();
			if (prefab == null)
				return null;

			mWindowInstance = Instantiate(prefab);
			Transform windowTransform = mWindowInstance.transform;
			windowTransform.parent = transform;
			// Subclasses can turn this off to keep the prefab's own local position, rotation and
			// scale.
			if (resetTransform)
			{
				windowTransform.localPosition = Vector3.zero;
				windowTransform.localRotation = Quaternion.identity;
				windowTransform.localScale = Vector3.one;
			}
			// Either the whole hierarchy takes this object's layer, or only the window root does.
			if (setLayerRecursive)
				SetLayer(windowTransform, gameObject.layer);
			else
				mWindowInstance.gameObject.layer = gameObject.layer;
			return mWindowInstance;
		}

		private static void SetLayer(Transform target, int layer)
		{
			target.gameObject.layer = layer;
			for (int i = 0; i < target.childCount; i++)
				SetLayer(target.GetChild(i), layer);
		}
	}
}
