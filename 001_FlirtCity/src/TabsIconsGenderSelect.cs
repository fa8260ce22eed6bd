/*
 * On Start, child sprites whose names end in 'm' get that last letter set by the player's sex,
 * then the component destroys itself.
 */
using UnityEngine;

public class TabsIconsGenderSelect : MonoBehaviour {

	void Start()
	{
		foreach (Transform tr in transform)
		{
			UISprite tab = tr.gameObject.GetComponent<UISprite>();
			if (tab != null && tab.spriteName[tab.spriteName.Length - 1] == 'm')
			{
				string str = tab.spriteName;
				str = str.Remove(str.Length - 1);

				// true keeps 'm' and false gives 'f', so tab_m becomes tab_f.
				str += (Singleton<User>.instance.playerData.sex) ? 'm' : 'f';

				tab.spriteName = str;
				tab.MakePixelPerfect();
			}
		}


		Destroy(this);
	}

}
