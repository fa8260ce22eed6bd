using System.Collections.Generic;

namespace Social
{
	/// <summary>
	/// The friend lists a network has loaded: ids of friends who play, and friends to invite.
	/// </summary>
	public class SNBaseFriends
	{
		private List<string> mInstalledFriends = new List<string>();
		private List<SNInviteFriend> mInviteFriends = new List<SNInviteFriend>();

		public IEnumerable<string> installedFriends { get { return mInstalledFriends; } }
		public IEnumerable<SNInviteFriend> inviteFriends { get { return mInviteFriends; } }

		public void SetInstalledFriends(IList<string> ids)
		{
			mInstalledFriends.Clear();
			if (ids != null)
				mInstalledFriends.AddRange(ids);
		}

		public void SetInviteFriends(IList<SNInviteFriend> friends)
		{
			mInviteFriends.Clear();
			if (friends != null)
				mInviteFriends.AddRange(friends);
		}

		/// <summary>
		/// An invited friend is no longer offered for invitation.
		/// </summary>
		public void RemoveInviteFriends(IList<string> ids)
		{
			if (ids == null)
				return;
			mInviteFriends.RemoveAll(f => ids.Contains(f.id));
		}

		public void Clear()
		{
			mInstalledFriends.Clear();
			mInviteFriends.Clear();
		}
	}
}
