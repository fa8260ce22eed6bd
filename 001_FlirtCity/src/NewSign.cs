/*
 * Displays a given count of new items as text on a label.
 */
using UnityEngine;

public class NewSign : MonoBehaviour
{
	public UILabel ammoLabel;

	public void ShowData(int ammo)
	{
		ammoLabel.text = ammo.ToString();
	}
}
