using System;
using System.Collections.Generic;

namespace Social
{
	/// <summary>
	/// Collects the ids of friends who have the game; the callback gets them all at completion.
	/// </summary>
	public abstract class SNInstalledFriendsCommand : SNBaseCommand
	{
		private Action<IList<string>> mOnComplete;
		private List<string> mFriendIDs = new List<string>();

		protected SNInstalledFriendsCommand(Action<IList<string>> onComplete)
		{
			mOnComplete = onComplete;
		}

		protected void AddFriendID(string id)
		{
			if (!string.IsNullOrEmpty(id) && !mFriendIDs.Contains(id))
				mFriendIDs.Add(id);
		}

		protected override void OnComplete()
		{
			if (mOnComplete != null)
				mOnComplete(mFriendIDs.AsReadOnly());
		}

		protected override void OnClear()
		{
			mOnComplete = null;
		}
	}
}
