/*
 * Base for commands that publish a post: a subclass reports success through SetIsPostedSuccessful,
 * and at completion the callback gets that flag, which stays false if never set.
 */
using System;

namespace Social
{
	/// <summary>
	/// Publishes a post; the callback gets whether it was posted.
	/// </summary>
	public abstract class SNMakePostCommand : SNBaseCommand
	{
		private Action<bool> mOnComplete;
		private bool mIsPostedSuccessful;

		protected SNMakePostCommand(SNPostData postData, Action<bool> onComplete)
		{
			this.postData = postData;
			mOnComplete = onComplete;
		}

		protected SNPostData postData { get; private set; }

		protected void SetIsPostedSuccessful(bool value)
		{
			mIsPostedSuccessful = value;
		}

		protected override void OnComplete()
		{
			// A null callback is allowed; completion then reports nothing.
			if (mOnComplete != null)
				mOnComplete(mIsPostedSuccessful);
		}

		protected override void OnClear()
		{
			mOnComplete = null;
			postData = null;
		}
	}
}
