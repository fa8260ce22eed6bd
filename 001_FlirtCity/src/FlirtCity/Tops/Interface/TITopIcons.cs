using UnityEngine;

namespace FlirtCity.Tops.Interface
{
	/// <summary>
	/// The icon of a top or of its rating value, shown by sprite name.
	/// </summary>
	public class TITopIcons : MonoBehaviour
	{
		public UISprite iconSprite;

		public string shownIcon { get; private set; }

		public void ShowIcon(string iconName)
		{
			shownIcon = iconName;
			if (iconSprite != null)
			{
				iconSprite.spriteName = iconName;
			}
			gameObject.SetActive(!string.IsNullOrEmpty(iconName));
		}
	}
}
