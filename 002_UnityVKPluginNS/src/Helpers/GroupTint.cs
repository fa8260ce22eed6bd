using UnityEngine;

/// <summary>
/// Tints every T under this object with the tint color; the group is built on Awake.
/// </summary>
public abstract class GroupTint<T> : MonoBehaviour where T : Component
{
	public Color tint = Color.white;

	private ColorGroup<T> mGroup;

	protected abstract ColorGroup<T> createGroup();

	protected void Awake()
	{
		mGroup = createGroup();
		mGroup.SetTint(tint);
	}
}
