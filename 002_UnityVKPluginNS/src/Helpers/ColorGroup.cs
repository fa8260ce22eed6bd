using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The T components under a container, tinted together: each keeps its own base color and shows
/// base * tint.
/// </summary>
public abstract class ColorGroup<T> where T : Component
{
	private readonly List<T> mItems = new List<T>();
	private readonly List<Color> mBaseColors = new List<Color>();

	public Color tint { get; private set; }

	protected ColorGroup(GameObject container)
	{
		tint = Color.white;
		if (container == null) return;
		foreach (T item in container.GetComponentsInChildren<T>(true))
		{
			mItems.Add(item);
			mBaseColors.Add(getColor(item));
		}
	}

	public void SetTint(Color c)
	{
		tint = c;
		for (int i = 0; i < mItems.Count; i++)
		{
			if (mItems[i] != null) setColor(mItems[i], mBaseColors[i] * c);
		}
	}

	protected abstract void setColor(T item, Color c);
	protected abstract Color getColor(T item);
}
