namespace winSystem
{
	/// <summary>
	/// The support form: the help window's class under the SupportWindow type, so each type has its
	/// own window object.
	/// </summary>
	public class SupportWindow : HelpWindow
	{
		public override EType windowType { get { return EType.SupportWindow; } }
	}
}
