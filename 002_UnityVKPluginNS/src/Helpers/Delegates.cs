/// <summary>
/// Holds shared delegate types; BoolDelegate takes no arguments and returns a bool.
/// </summary>
public static class Delegates
{
	public delegate bool BoolDelegate();
}
