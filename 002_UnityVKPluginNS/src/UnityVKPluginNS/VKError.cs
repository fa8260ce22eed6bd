namespace UnityVKPluginNS
{
	/// <summary>
	/// A failed VK call: the VK error code (0 when the failure is not from the API), the API
	/// method it came from and a message.
	/// </summary>
	public class VKError
	{
		private readonly int mErrorCode;
		private readonly string mErrorReason;
		private readonly string mMethod;
		private readonly string mErrorMessage;

		public VKError(int errorCode, string errorReason, string method, string errorMessage)
		{
			mErrorCode = errorCode;
			mErrorReason = errorReason;
			mMethod = method;
			mErrorMessage = errorMessage;
		}

		public int errorCode { get { return mErrorCode; } }
		public string errorMessage { get { return mErrorMessage; } }

		public override string ToString()
		{
			return "[VKError] code: " + mErrorCode
				+ (string.IsNullOrEmpty(mMethod) ? string.Empty : ", method: " + mMethod)
				+ (string.IsNullOrEmpty(mErrorReason) ? string.Empty : ", reason: " + mErrorReason)
				+ ", message: " + mErrorMessage;
		}
	}
}
