/*
 * Test coroutine for FriendHelpInfoPopup. After 1 s it shows "100" at y 100, then after 2 s it
 * shows "0.0" and moves to y -100. From then on it re-shows "-100.0f" every 0.2 s forever, with a
 * click handler that only logs.
 */
using UnityEngine;
using System.Collections;

public class TestFriendHelpInfoPopup : MonoBehaviour {

	public FriendHelpInfoPopup infoPopup;

	void Start () 
	{
		StartCoroutine(test());
	}

	IEnumerator test()
	{
		yield return new WaitForSeconds(1f);
		infoPopup.transform.SetPosY(100f);
		infoPopup.Show("100", null);
		yield return new WaitForSeconds(2f);
		infoPopup.transform.SetPosY(0f);
		infoPopup.Show("0.0", null);
		infoPopup.transform.SetPosY(-100f);
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
			infoPopup.Show("-100.0f", infoButtonClick);
		}

	}

	void infoButtonClick()
	{
		Debug.Log("[TestFriendHelpInfoPopup] infoButtonClick()");
	}
}
