namespace Social
{
	/// <summary>
	/// The permission lists a network asks for at init and at login.
	/// </summary>
	public abstract class SNCommandPermissions
	{
		public abstract string[] GetInitPermissions();
		public abstract string[] GetLoginPermissions();
	}
}
