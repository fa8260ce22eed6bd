namespace UnityVKPluginNS
{
	/// <summary>
	/// How the share dialog ended: status "success" with the new post id, "cancelled", or another
	/// status with an error message.
	/// </summary>
	public class VKShareDialogResult
	{
		private readonly string mStatus;

		public VKShareDialogResult(string postId, string status, string errorMessage)
		{
			mStatus = status;
		}
		public string status { get { return mStatus; } }
	}
}
