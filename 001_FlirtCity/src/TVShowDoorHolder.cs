/*
 * Drives one door: press and release swap the door and its reflection between open and closed
 * sprites, and clicks report the door's index to the callbacks given to Init.
 */
using UnityEngine;
using System;

public class TVShowDoorHolder : MonoBehaviour {

	public delegate void InfoClickDelegate(int index, Vector3 position);

	public UILabel energyCostLabel;
	public tk2dSprite doorSprite;
	public tk2dSprite doorReflectSprite;
	public Transform infoButton;
	public GameObject doorButton;

	int m_Index;
	Action< int > m_OnClick;
	InfoClickDelegate m_OnInfoClick;

	string closedDoorSpriteName;
	string openedDoorSpriteName;

	public void Init(int doorIndex, Action<int> onClick, InfoClickDelegate onInfoClick, string energyCost, bool opened ) {

		m_Index = doorIndex;
		m_OnClick = onClick;
		m_OnInfoClick = onInfoClick;

		energyCostLabel.text = energyCost;

		// Door art is chosen by index plus one, capped at 5, so index 0 uses door 1 and index 7
		// uses door 5.
		closedDoorSpriteName = "TVShowDoor" + Mathf.Min( doorIndex + 1, 5 ) + "_Close";
		openedDoorSpriteName = "TVShowDoor" + Mathf.Min( doorIndex + 1, 5 ) + "_Open";
		
		// Doors start closed.
		OnDoorReleased();
	}

	public void OnDoorPress() {
		doorSprite.SetSprite( openedDoorSpriteName );
		doorReflectSprite.SetSprite( openedDoorSpriteName );
	}

	public void OnDoorReleased() {
		doorSprite.SetSprite( closedDoorSpriteName );
		doorReflectSprite.SetSprite( closedDoorSpriteName );
	}

	public void OnDoorClick() {
		SaveCalls.Call(m_OnClick, m_Index);
	}

	public void OnDoorInfoClick() {
		m_OnInfoClick.Invoke(m_Index, infoButton.position );
	}
}
