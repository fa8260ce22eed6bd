/*
 * VK version of the group buttons, covering two groups. Each label reads "visit" when the user is
 * a member or not in social network mode, and "join" otherwise. A click follows the same rule: it
 * either sends a join request or opens the group page. Awake requests the group info and updates
 * the labels again whenever VKGroups reports new data.
 */
using UnityEngine;
using Social;

public class SocialGroupButtonsVK : SocialGroupButtons
{
    const string OUR_GROUP_ID = "100919132";
    const string OFFICIAL_GROUP_ID = "78616012";

    public UILabel ourGroupActionLabel;
    public UILabel vkGroupActionLabel;
    public Transform secondButton;

    void Awake()
    {
        VKGroups.instance.GetGroupsInfo();
        
        VKGroups.instance.OnDataUpdated += UpdateView;
        UpdateView();
    }

    public override void Init(UIGrid parentGrid) {
        // Moves the second button into the settings grid so the grid lays it out with the other
        // buttons.
        secondButton.SetParent(parentGrid.transform);
    }

    void OnDestroy()
    {
        VKGroups.instance.OnDataUpdated -= UpdateView;
    }
	
	public void OnOurGroupClick() {
        // Only the first group's click also sends a taskGo2Url request with the group's URL,
        // before the join-or-open step.
        SingletonBehaviour<RequestBehaviour>.instance.Send(
            RequestBehaviour.Requests.taskGo2Url, 
            null,
            VKGroups.GetGroupURL(OUR_GROUP_ID)
        );
		OnButtonClick(OUR_GROUP_ID);
	}
	
	public void OnVKGroupClick() {
		OnButtonClick (OFFICIAL_GROUP_ID);
	}
	
    public override void UpdateView() {
		UpdateLabel(OUR_GROUP_ID, ourGroupActionLabel);
		UpdateLabel(OFFICIAL_GROUP_ID, vkGroupActionLabel);
	}
	
	void OnButtonClick(string groupID) {
		if ( !VKGroups.instance.IsMember (groupID) && SNManager.instance.socialNetworkMode) {
			VKGroups.instance.SendJoinRequest (groupID);
		}
		else {
			Application.OpenURL(VKGroups.GetGroupURL(groupID));
		}
	}
	
	void UpdateLabel(string groupID, UILabel actionLabel) {
		string joinKey = VKGroups.instance.IsMember ( groupID ) || !SNManager.instance.socialNetworkMode
			? LOC_KEY_VISIT
			: LOC_KEY_JOIN;
		actionLabel.text = Singleton<FCLocalization>.instance.GetStr( joinKey );
	}
}
