using UnityEngine;

/// <summary>
/// A table that lays its active children out in one column from the top and then moves them so
/// the block sits on the table's own origin at the chosen pivot.
/// </summary>
public class UITableWithPivot : MonoBehaviour
{
	public enum E_Pivot
	{
		Top,
		Center,
		Bottom
	}

	public E_Pivot pivot = E_Pivot.Center;
	public float cellHeight = 40f;

	public void Reposition()
	{
		int count = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
			{
				count++;
			}
		}

		float height = count * cellHeight;
		float top;
		switch (pivot)
		{
			case E_Pivot.Top:
				top = 0f;
				break;
			case E_Pivot.Bottom:
				top = height;
				break;
			default:
				top = height * 0.5f;
				break;
		}

		int row = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			child.localPosition = new Vector3(0f, top - row * cellHeight - cellHeight * 0.5f, child.localPosition.z);
			row++;
		}
	}
}
