namespace UnityVKPluginNS
{
	/// <summary>
	/// How the share dialog ended: status "success" with the new post id, "cancelled", or another
	/// status with an error message.
	/// </summary>
	public class VKShareDialogResult
	{
		private readonly string mPostId;
		private readonly string mStatus;
		private readonly string mErrorMessage;

		public VKShareDialogResult(string postId, string status, string errorMessage)
		{
			mPostId = postId;
			mStatus = status;
			mErrorMessage = errorMessage;
		}
		public string status { get { return mStatus; } }
	}
}
