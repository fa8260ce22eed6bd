using UnityEngine;

/// <summary>
/// The house scene's top panel: in the house shop's edit mode it swaps its usual parts for the
/// edit-mode ones, and back when the shop closes.
/// </summary>
public class HouseTopPanel : MonoBehaviour
{
	public GameObject[] normalModeObjects;
	public GameObject[] editModeObjects;

	public bool isEditMode { get; private set; }

	public void EnterEditMode()
	{
		SetMode(true);
	}

	public void ExitEditMode()
	{
		SetMode(false);
	}

	void SetMode(bool edit)
	{
		isEditMode = edit;
		SetActive(normalModeObjects, !edit);
		SetActive(editModeObjects, edit);
	}

	static void SetActive(GameObject[] objects, bool active)
	{
		if (objects == null)
		{
			return;
		}
		foreach (GameObject go in objects)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}
	}
}
