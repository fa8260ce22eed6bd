using System;
using UnityEngine;

/// <summary>
/// The city's slide-out control panel. Its button toggles it; listeners hear when it opens or
/// closes. It starts hidden.
/// </summary>
public class CityControllPanel : MonoBehaviour
{
	public GameObject panelContent;
	public TweenPosition slideTween;

	public event Action OnPanelOpen;
	public event Action OnPanelClose;

	public bool isPanelHidden { get; private set; }

	protected void Awake()
	{
		isPanelHidden = true;
		panelContent.SetActive(false);
	}

	/// <summary>
	/// Button handler.
	/// </summary>
	public void TogglePanel()
	{
		if (isPanelHidden)
		{
			OpenPanel();
		}
		else
		{
			ClosePanel();
		}
	}

	public void OpenPanel()
	{
		if (!isPanelHidden)
		{
			return;
		}
		isPanelHidden = false;
		panelContent.SetActive(true);
		if (slideTween != null)
		{
			slideTween.PlayForward();
		}
		SaveCalls.Call(OnPanelOpen);
	}

	public void ClosePanel()
	{
		if (isPanelHidden)
		{
			return;
		}
		isPanelHidden = true;
		if (slideTween != null)
		{
			slideTween.PlayReverse();
		}
		panelContent.SetActive(false);
		SaveCalls.Call(OnPanelClose);
	}
}
