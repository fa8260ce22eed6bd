using System;
using System.Collections.Generic;
using Social;
using Social.VkontakteNS;

/// <summary>
/// Which VK groups the player is a member of. GetGroupsInfo asks VK about each group a caller has
/// named (only in social network mode); SendJoinRequest joins one. OnDataUpdated fires on every
/// answer.
/// </summary>
public class VKGroups : Singleton<VKGroups>, IDataContainer
{
	private const string GROUP_URL = "https://vk.com/club";

	private static readonly string[] GROUP_IDS = new string[] { "100919132", "78616012" };

	private Dictionary<string, bool> mMembership = new Dictionary<string, bool>();

	public event Action OnDataUpdated;

	public static string GetGroupURL(string groupID)
	{
		return GROUP_URL + groupID;
	}

	public bool IsMember(string groupID)
	{
		bool member;
		mMembership.TryGetValue(groupID, out member);
		return member;
	}

	public void GetGroupsInfo()
	{
		VKNetwork network = GetNetwork();
		if (network == null)
			return;
		for (int i = 0; i < GROUP_IDS.Length; i++)
			network.IsGroupMember(GROUP_IDS[i], OnMembershipAnswer);
	}

	public void SendJoinRequest(string groupID)
	{
		VKNetwork network = GetNetwork();
		if (network == null)
			return;
		network.JoinGroup(groupID, OnMembershipAnswer);
	}

	private static VKNetwork GetNetwork()
	{
		SNManager manager = Singleton<SNManager>.instance;
		if (!manager.socialNetworkMode || !manager.network.isSessionValid)
			return null;
		return manager.network as VKNetwork;
	}

	private void OnMembershipAnswer(string groupID, bool isMember)
	{
		mMembership[groupID] = isMember;
		SaveCalls.Call(OnDataUpdated);
	}

	public void Reset()
	{
		mMembership.Clear();
	}
}
