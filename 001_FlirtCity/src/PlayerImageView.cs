/*
 * Unity view for one player's seat. Init binds the player to the character drawer and turns the
 * highlight off, SetEnable toggles the highlight, and spotlights are reparented under
 * SpotlightContainer.
 */
using UnityEngine;
using botDrawerSystem;

public class PlayerImageView : MonoBehaviour
{
	public PlayerBotDrawer CharDrawer;
	public GameObject ActiveShine;
	public tk2dSprite Chair;
	public Transform SpotlightContainer;

	public void Init(Player p, bool isUser)
	{
		CharDrawer.BindPlayer(p);

		if(ActiveShine != null)
		{
			ActiveShine.SetActive(false);
		}
	}

	public void SetEnable(bool value)
	{
		if(ActiveShine != null)
		{
			ActiveShine.SetActive(value);
		}
	}

	public void AddSpotlight(Transform spotLight)
	{
		spotLight.SetParent(SpotlightContainer, false);
	}
}
