/*
 * Places GameObjects from nested lists on a grid in local space, where the outer index sets the
 * column along x and the inner index the row going down y.
 */
using UnityEngine;
using System.Collections.Generic;


public class ArbitraryGrid : EditorUpdatable
{
	public int CellWidth;
	public int CellHeight;
	
	public List<List<GameObject>> Content = new List<List<GameObject>>();
	
	protected override void editorUpdate()
	{
		Reposition();
	}
	
	public void Reposition()
	{
		// Null or destroyed entries are dropped first, so later items close the gaps in their
		// column.
		RemoveEmptySlots();

		for (int i = 0; i < Content.Count; i++)
			for (int j = 0; j < Content[i].Count; j++)
			{
				Vector3 position = Content[i][j].transform.localPosition;

				position.x = CellWidth * i;
				// Rows go downward, so with CellHeight 100 the entry at j=2 lands at y=-200.
				position.y = CellHeight * -j;

				Content[i][j].transform.localPosition = position;
			}
	}
	
	private void RemoveEmptySlots()
	{
		foreach (List<GameObject> list in Content)
		{
			list.RemoveAll(item => item == null);
		}
	}
}
