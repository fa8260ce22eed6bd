namespace UnityVKPluginNS
{
	/// <summary>
	/// A VK access token with the user it belongs to. It is invalid when the token or the user id
	/// is empty.
	/// </summary>
	public class VKAccessToken
	{
		private readonly string mAccessToken;
		private readonly string mUserId;
		private readonly string mEmail;

		public VKAccessToken(string accessToken, string userId, string email)
		{
			mAccessToken = accessToken;
			mUserId = userId;
			mEmail = email;
		}

		public string accessToken { get { return mAccessToken; } }
		public string userId { get { return mUserId; } }
		public string email { get { return mEmail; } }

		public bool isInvalid
		{
			get { return string.IsNullOrEmpty(mAccessToken) || string.IsNullOrEmpty(mUserId); }
		}
	}
}
