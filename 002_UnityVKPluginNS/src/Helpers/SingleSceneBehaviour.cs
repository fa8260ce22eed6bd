using UnityEngine;

/// <summary>
/// A behaviour that stands once in a scene: instance is the live one, or null when the current
/// scene has none. Subclasses set up in init() and tear down in clear().
/// </summary>
public abstract class SingleSceneBehaviour<T> : MonoBehaviour where T : SingleSceneBehaviour<T>
{
	private static T sInstance;

	public static T instance { get { return sInstance; } }

	protected virtual void Awake()
	{
		if (sInstance != null && sInstance != this)
		{
			Debug.LogWarning("[SingleSceneBehaviour] second " + typeof(T).Name + " in the scene");
		}
		sInstance = (T)this;
		init();
	}

	protected virtual void OnDestroy()
	{
		clear();
		if (sInstance == this) sInstance = null;
	}

	protected virtual void init() { }
	protected virtual void clear() { }
}
