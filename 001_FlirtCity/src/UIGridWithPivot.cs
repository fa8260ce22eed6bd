using UnityEngine;

/// <summary>
/// A grid whose row is centred on its own position: after the plain layout the children are
/// shifted left by half the row width.
/// </summary>
public class UIGridWithPivot : UIGrid
{
	public bool repositionNow;

	public new void Reposition()
	{
		repositionNow = false;
		base.Reposition();

		int count = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
				count++;
		}
		if (count < 2)
			return;

		float shift = (count - 1) * cellWidth * 0.5f;
		foreach (Transform child in transform)
		{
			Vector3 pos = child.localPosition;
			pos.x -= shift;
			child.localPosition = pos;
		}
	}
}
