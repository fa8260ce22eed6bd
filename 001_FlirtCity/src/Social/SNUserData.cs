namespace Social
{
	/// <summary>
	/// Profile of the logged-in social user. Data with neither an id nor a first name is invalid.
	/// </summary>
	public class SNUserData
	{
		public string id;
		public string firstName;
		public string lastName;
		public string photoURL;
		public bool male;
		public string email;
		public string birthday;

		public bool IsInvalid()
		{
			return string.IsNullOrEmpty(id) && string.IsNullOrEmpty(firstName);
		}
	}
}
