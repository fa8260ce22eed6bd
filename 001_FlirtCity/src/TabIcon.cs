/*
 * Turns a click message on this object into an OnClicked event that carries its own transform.
 */
using System;
using UnityEngine;

public class TabIcon : MonoBehaviour 
{
	public event Action<Transform> OnClicked;

	void OnClick()
	{
		if(OnClicked != null){
			OnClicked(this.transform);
		}
	}
}
