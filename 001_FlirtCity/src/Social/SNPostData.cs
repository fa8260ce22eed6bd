namespace Social
{
	/// <summary>
	/// A wall post; an empty userID posts on the logged-in user's wall.
	/// </summary>
	public class SNPostData
	{
		public string userID;
		public string caption;
		public string description;
		public string link;
		public string linkCaption;
		public string picture;
	}
}
