namespace Social
{
	/// <summary>
	/// Who to invite and the message sent with the invite.
	/// </summary>
	public class SNInviteParams
	{
		public string[] invitingFriends;
		public string postingMessage;
		public string title;
	}
}
