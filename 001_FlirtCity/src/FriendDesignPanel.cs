/*
 * Fills two labels with a player's name and design value.
 */
using UnityEngine;

public class FriendDesignPanel : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel valueLabel;
	
	public void ShowData(Player player)
	{
		nameLabel.text = player.name;
		valueLabel.text = player.design.ToString();
	}
}
