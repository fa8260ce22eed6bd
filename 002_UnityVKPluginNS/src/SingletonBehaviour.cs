using UnityEngine;

/// <summary>
/// One shared component of type T that lives across scenes. instance finds the one in the scene,
/// or makes a new object for it. init() runs when it wakes, clear() when it is destroyed.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T sInstance;

	public static T instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = FindObjectOfType<T>();
				if (sInstance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					// Awake runs inside AddComponent and registers the new component.
					T created = go.AddComponent<T>();
					if (sInstance == null)
						sInstance = created;
				}
			}
			return sInstance;
		}
	}

	protected virtual void Awake()
	{
		if (sInstance != null && !ReferenceEquals(sInstance, this))
		{
			// A second copy (e.g. from a reloaded scene) gives way to the first one.
			Destroy(gameObject);
			return;
		}
		sInstance = this as T;
		DontDestroyOnLoad(gameObject);
		init();
	}

	protected virtual void OnDestroy()
	{
		if (ReferenceEquals(sInstance, this))
		{
			clear();
			sInstance = null;
		}
	}

	protected virtual void init()
	{
	}

	protected virtual void clear()
	{
	}
}
