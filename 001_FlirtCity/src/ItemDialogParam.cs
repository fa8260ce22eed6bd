using UnityEngine;

/// <summary>
/// One parameter line of an item's info: an icon and a value.
/// </summary>
public class ItemDialogParam : MonoBehaviour
{
	public UISprite icon;
	public UILabel valueLabel;

	public void Show(string iconName, string value, bool pixelPerfect)
	{
		gameObject.SetActive(true);
		icon.spriteName = iconName;
		if (pixelPerfect)
			icon.MakePixelPerfect();
		valueLabel.text = value;
	}
}
