using UnityEngine;

namespace tutorial
{
	/// <summary>
	/// One piece of the tutorial's dimming: a rectangle of width x height from its corner, with
	/// centerPos the part of it (relative to the corner) that a hole takes.
	/// </summary>
	public class FillSlicedSprite : MonoBehaviour
	{
		public int width;
		public int height;
		public Rect centerPos;

		/// <summary>
		/// The area left dimmed: the whole rectangle less the hole.
		/// </summary>
		public float filledArea { get; private set; }

		public void Reset()
		{
			Rect hole = centerPos;
			float holeWidth = Mathf.Clamp(hole.width, 0f, width);
			float holeHeight = Mathf.Clamp(hole.height, 0f, height);
			filledArea = width * height - holeWidth * holeHeight;
		}
	}
}
