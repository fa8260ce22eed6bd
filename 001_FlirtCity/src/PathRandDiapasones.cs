using UnityEngine;

/// <summary>
/// Ranges for the random bend of a flight path: each inner point is shifted by a value picked
/// between the min and max of its axis.
/// </summary>
[System.Serializable]
public class PathRandDiapasones
{
	public Vector2 xRange = new Vector2(-0.1f, 0.1f);
	public Vector2 yRange = new Vector2(-0.1f, 0.1f);

	public Vector3 GetRandomShift()
	{
		return new Vector3(Random.Range(xRange.x, xRange.y), Random.Range(yRange.x, yRange.y), 0f);
	}
}
