/*
 * Adapts the generic ColorGroup to NGUI widgets by reading and writing each widget's color
 * property.
 */
using UnityEngine;

public class NGUIColorGroup : ColorGroup<UIWidget> {

	public NGUIColorGroup(GameObject container) : base(container) {
	}

	protected override void setColor(UIWidget widget, Color c) {
		widget.color = c;
	}

	protected override Color getColor(UIWidget widget) {
		return widget.color;
	}
}
