/// <summary>
/// One shared instance of a plain class, made on first use with its public constructor.
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T sInstance;

	/// <summary>
	/// A subclass registers itself here, before its own constructor body runs, so code that the
	/// constructor calls and that asks for instance gets this object instead of making another.
	/// </summary>
	protected Singleton()
	{
		if (sInstance == null)
			sInstance = this as T;
	}

	public static T instance
	{
		get
		{
			if (sInstance == null)
				sInstance = new T();
			return sInstance;
		}
	}
}
