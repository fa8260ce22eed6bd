using UnityEngine;

/// <summary>
/// Difficulty stars of a target card: the first count stars are lit.
/// </summary>
public class TargetSelectStarsDrawer : MonoBehaviour
{
	public GameObject[] stars;

	public int count { get; private set; }

	public void DrawStart(int starsCount)
	{
		count = Mathf.Clamp(starsCount, 0, stars.Length);
		for (int i = 0; i < stars.Length; i++)
			stars[i].SetActive(i < count);
	}
}
