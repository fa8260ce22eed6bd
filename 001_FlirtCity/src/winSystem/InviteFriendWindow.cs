using System.Collections.Generic;
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The social network's friends who can be invited, each in a slot with its photo; a tap selects
	/// one (the info's friend at opening, else the first) and the invite button sends the invite
	/// through the social network. Invited friends are reported to the game server and leave the list.
	/// </summary>
	public class InviteFriendWindow : BaseWindow
	{
		const string LOC_TITLE = "ET_INVITE_TITLE";
		const string LOC_MESSAGE = "ET_INVITE_MESSAGE";

		public UIGrid friendsGrid;
		public FriendSlot slotPrefab;

		private List<FriendSlot> mSlots = new List<FriendSlot>();
		private FriendSlot mSelected;

		public override EType windowType
		{
			get { return EType.InviteFriendWindow; }
		}

		public Social.SNInviteFriend selectedFriend
		{
			get { return mSelected != null ? mSelected.data.inviteFriend : null; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			InviteWindowInfo inviteInfo = info as InviteWindowInfo;
			Singleton<Social.SNManager>.instance.network.OnFriendsInvited += OnFriendsInvited;
			FillList(inviteInfo != null ? inviteInfo.friendToSelect : null);
		}

		protected override void onClose()
		{
			Singleton<Social.SNManager>.instance.network.OnFriendsInvited -= OnFriendsInvited;
		}

		public void OnInviteClick()
		{
			if (mSelected == null)
				return;
			FCLocalization loc = Singleton<FCLocalization>.instance;
			Singleton<Social.SNManager>.instance.network.InviteFriends(new string[] { selectedFriend.id }, loc.GetStr(LOC_TITLE), loc.GetStr(LOC_MESSAGE));
		}

		private void FillList(Social.SNInviteFriend toSelect)
		{
			GameObjectUtils.ClearChildren(friendsGrid.gameObject);
			mSlots.Clear();
			mSelected = null;
			foreach (Social.SNInviteFriend friend in Singleton<Social.SNManager>.instance.network.allInviteFriends)
			{
				FriendSlot slot = GameObjectUtils.AddChild<FriendSlot>(friendsGrid.gameObject, slotPrefab);
				slot.SetData(new FriendSlot.SData(null, friend), mSlots.Count);
				slot.onClickHandler += Select;
				mSlots.Add(slot);
				if (mSelected == null || (toSelect != null && friend.id == toSelect.id))
					Select(slot);
			}
			friendsGrid.Reposition();
		}

		private void Select(FriendSlot slot)
		{
			if (mSelected != null)
				mSelected.selectHighlight.SetActive(false);
			mSelected = slot;
			mSelected.selectHighlight.SetActive(true);
		}

		private void OnFriendsInvited(IList<string> ids)
		{
			SingletonBehaviour<RequestBehaviour>.instance.SendSeveral(null, new RequestFormat(RequestBehaviour.Requests.inviteFriendsSocial, new List<string>(ids).ToArray(), true));
			FillList(null);
		}
	}
}
