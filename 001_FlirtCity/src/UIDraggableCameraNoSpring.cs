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

	public void Drag(Vector2 delta)
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Clamp(pos.x - delta.x * scale.x, minPosition.x, maxPosition.x);
		pos.y = Mathf.Clamp(pos.y - delta.y * scale.y, minPosition.y, maxPosition.y);
		transform.localPosition = pos;
	}
}
