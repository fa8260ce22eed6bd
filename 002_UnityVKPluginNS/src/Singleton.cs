/// <summary>
/// One shared instance of a plain class, made on first use with its public constructor.
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T sInstance;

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
