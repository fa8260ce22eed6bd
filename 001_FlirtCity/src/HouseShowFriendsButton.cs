/*
 * Forwards a button click to the assigned friends panel controller.
 */
using UnityEngine;

public class HouseShowFriendsButton : MonoBehaviour 
{
	public HouseFriendsPanelController controller;

	public void OnButtonClicked()
	{
		controller.OnButtonClicked();
	}

}
