using System;
using System.Collections.Generic;

namespace Social
{
	/// <summary>
	/// Collects the friends who can be invited; the callback gets them all at completion.
	/// </summary>
	public abstract class SNFriendsToInviteCommand : SNBaseCommand
	{
		private Action<IList<SNInviteFriend>> mOnComplete;
		private List<SNInviteFriend> mFriends = new List<SNInviteFriend>();

		protected SNFriendsToInviteCommand(Action<IList<SNInviteFriend>> onComplete)
		{
			mOnComplete = onComplete;
		}

		protected void AddInvitableFriend(SNInviteFriend friend)
		{
			if (friend != null)
				mFriends.Add(friend);
		}

		protected override void OnComplete()
		{
			if (mOnComplete != null)
				mOnComplete(mFriends.AsReadOnly());
		}

		protected override void OnClear()
		{
			mOnComplete = null;
		}
	}
}
