using UnityEngine;

/// <summary>
/// Bubble with a show's description, shown next to the info button that opened it.
/// </summary>
public class ShowInfoWindow : MonoBehaviour
{
	public UILabel messageLabel;

	public void ShowMessage(string message, Vector3 position)
	{
		messageLabel.text = message;
		transform.position = position;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
