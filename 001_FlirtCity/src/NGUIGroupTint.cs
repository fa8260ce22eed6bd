/*
 * Makes GroupTint build an NGUIColorGroup over this component's own GameObject.
 */
using UnityEngine;

public class NGUIGroupTint : GroupTint<UIWidget> {
	protected override ColorGroup<UIWidget> createGroup()
	{
		return new NGUIColorGroup(gameObject);
	}
}
