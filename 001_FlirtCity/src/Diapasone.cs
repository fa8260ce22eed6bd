using UnityEngine;

/// <summary>
/// A range of floats to pick a random value from.
/// </summary>
[System.Serializable]
public class Diapasone
{
	public float min;
	public float max;

	public float Generate()
	{
		return Random.Range(min, max);
	}
}
