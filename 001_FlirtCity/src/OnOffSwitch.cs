using System;
using UnityEngine;

/// <summary>
/// Two-state switch: a click flips it and reports the new state. It starts off.
/// </summary>
public class OnOffSwitch : MonoBehaviour
{
	public GameObject onState;
	public GameObject offState;

	public event Action<bool> OnStateSwitched;

	public bool isOn { get; private set; }

	void Awake()
	{
		UpdateView();
	}

	public void OnClick()
	{
		isOn = !isOn;
		UpdateView();
		SaveCalls.Call(OnStateSwitched, isOn);
	}

	private void UpdateView()
	{
		if (onState != null)
		{
			onState.SetActive(isOn);
		}
		if (offState != null)
		{
			offState.SetActive(!isOn);
		}
	}
}
