using System;

namespace Social
{
	/// <summary>
	/// Reads the logged-in user's profile. When the request fails the callback still runs, with an
	/// empty (invalid) SNUserData.
	/// </summary>
	public abstract class SNGetUserInfoCommand : SNBaseCommand
	{
		private Action<SNUserData> mOnComplete;
		private SNUserData mUserData;

		protected SNGetUserInfoCommand(Action<SNUserData> onComplete)
		{
			mOnComplete = onComplete;
		}

		protected void SetUserData(SNUserData userData)
		{
			mUserData = userData;
		}

		protected override void OnComplete()
		{
			if (mOnComplete != null)
				mOnComplete(mUserData ?? new SNUserData());
		}

		protected override void OnClear()
		{
			mOnComplete = null;
			mUserData = null;
		}
	}
}
