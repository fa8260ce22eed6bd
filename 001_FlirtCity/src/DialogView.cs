using UnityEngine;

/// <summary>
/// Speech bubble beside a player: shows one message until hidden.
/// </summary>
public class DialogView : MonoBehaviour
{
	public UILabel messageLabel;

	public void Show(string message)
	{
		messageLabel.text = message;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
