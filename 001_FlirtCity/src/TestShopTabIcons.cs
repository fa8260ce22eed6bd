/*
 * Test driver for a tab panel: after init and a 0.2 s wait it opens tab 0, and each new index then
 * opens the following tab.
 */
using System.Collections;
using UnityEngine;

public class TestShopTabIcons : MonoBehaviour {

	public TabPanel ShopIcons;

	public UIGrid IconsParentPrefab;

	private IEnumerator Start() {

		ShopIcons.OpenTab(3, false);
		ShopIcons.Init(IconsParentPrefab);
		yield return new WaitForSeconds(0.2f);
		ShopIcons.OnNewIndex += onNewIndex;
		ShopIcons.OpenTab(0, false);
	}

	private void onNewIndex(int index) {
		
		ShopIcons.OpenTab(index + 1, false);
	}
}
