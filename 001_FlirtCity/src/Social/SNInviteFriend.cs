namespace Social
{
	/// <summary>
	/// A friend who does not play yet and can be invited.
	/// </summary>
	public class SNInviteFriend
	{
		public SNInviteFriend(string id, string name, string photoUrl)
		{
			this.id = id;
			this.name = name;
			this.photoUrl = photoUrl;
		}

		public string id { get; private set; }
		public string name { get; private set; }
		public string photoUrl { get; private set; }
	}
}
