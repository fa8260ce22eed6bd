/*
 * Requests the invite-friends window and can name a friend to preselect. InviteFriendWindow
 * matches that friend by id, not by object, and falls back to the first friend when it is null.
 */
namespace winSystem
{
	public class InviteWindowInfo : BaseWindowInfo
	{
		public Social.SNInviteFriend friendToSelect { get; private set; }

		/// <summary>friendToSelect, when set, is selected in the list at opening.</summary>
		public InviteWindowInfo(Social.SNInviteFriend friendToSelect)
		{
			this.friendToSelect = friendToSelect;
		}

		public override BaseWindow.EType windowType { get { return BaseWindow.EType.InviteFriendWindow; } }

		protected override bool isSingle { get { return true; } }

		public override bool isUrgent { get { return false; } }
	}
}
