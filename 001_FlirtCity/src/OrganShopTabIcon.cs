using UnityEngine;

/// <summary>
/// Tab icon of the beauty shop; the selected tab shows its highlighted look.
/// </summary>
public class OrganShopTabIcon : MonoBehaviour
{
	public GameObject selectedState;
	public GameObject normalState;

	public void UpdateSelection(bool selected)
	{
		selectedState.SetActive(selected);
		if (normalState != null)
		{
			normalState.SetActive(!selected);
		}
	}
}
