using UnityEngine;

/// <summary>
/// One line of the craft info hint: the resource icon and its value.
/// </summary>
public class CraftInfoHintSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel valueLabel;

	public void Show(UserResource data)
	{
		if (icon != null)
		{
			icon.spriteName = data.iconName;
		}
		if (valueLabel != null)
		{
			valueLabel.text = data.value;
		}
		gameObject.SetActive(true);
	}
}
