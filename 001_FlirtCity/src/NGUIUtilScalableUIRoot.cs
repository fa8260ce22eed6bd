using UnityEngine;

/// <summary>
/// Scales an NGUI root designed for manualWidth x manualHeight to the screen. ratioCoef is how much
/// wider the screen is than the design (1 on a screen of the design's shape), used to stretch
/// backgrounds.
/// </summary>
public class NGUIUtilScalableUIRoot : MonoBehaviour
{
	public int manualWidth = 960;
	public int manualHeight = 640;

	public float ratioCoef
	{
		get
		{
			if (Screen.height <= 0 || manualHeight <= 0 || manualWidth <= 0) return 1f;
			float screenAspect = (float)Screen.width / Screen.height;
			float designAspect = (float)manualWidth / manualHeight;
			return Mathf.Max(1f, screenAspect / designAspect);
		}
	}

	/// <summary>
	/// The root scale that maps manualHeight units onto the screen height.
	/// </summary>
	void LateUpdate()
	{
		if (manualHeight <= 0) return;
		float s = 2f / manualHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}
