using UnityEngine;

/// <summary>
/// A behaviour that lives once for the whole game. The first access to instance creates it from
/// the prefab Resources/&lt;type name&gt; when there is one, else on a new empty object, and keeps it
/// across scene loads. Subclasses set up in init() and tear down in clear().
/// </summary>
public abstract class ResourceSingletonBehaviour<T> : MonoBehaviour where T : ResourceSingletonBehaviour<T>
{
	private static T sInstance;

	public static T instance
	{
		get
		{
			if (sInstance == null)
			{
				T prefab = Resources.Load<T>(typeof(T).Name);
				if (prefab != null)
				{
					T created = Object.Instantiate(prefab);
					created.name = typeof(T).Name;
					created.Register();
				}
				else
				{
					GameObject go = new GameObject(typeof(T).Name);
					go.AddComponent<T>();
				}
			}
			return sInstance;
		}
	}

	public static bool exists { get { return sInstance != null; } }

	private void Register()
	{
		if (sInstance == this) return;
		sInstance = (T)this;
		DontDestroyOnLoad(gameObject);
		init();
	}

	protected virtual void Awake()
	{
		if (sInstance != null && sInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		Register();
	}

	protected virtual void OnDestroy()
	{
		if (sInstance == this)
		{
			clear();
			sInstance = null;
		}
	}

	protected virtual void init() { }
	protected virtual void clear() { }
}
