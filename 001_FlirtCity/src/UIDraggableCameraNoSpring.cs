using UnityEngine;

/// <summary>
/// Camera moved by drags in the UI; unlike the spring variant it stays where the drag left it,
/// only clamped to the given bounds.
/// </summary>
public class UIDraggableCameraNoSpring : MonoBehaviour
{
	public Vector2 scale = Vector2.one;
	public Vector2 minPosition = new Vector2(float.MinValue, float.MinValue);
	public Vector2 maxPosition = new Vector2(float.MaxValue, float.MaxValue);
}
