using UnityEngine;

namespace FlirtCity.Appearance
{
	/// <summary>
	/// The standard look: gold, silver and bronze frames for the first three friend slots; labels
	/// and scroll views keep the style their prefabs give them.
	/// </summary>
	public class DefaultAppearanceTheme : IFriendSlotTheme, ILabelTheme, IScrollViewTheme
	{
		static readonly Color[] FRAME_TINT =
		{
			new Color(1f, 0.84f, 0f, 1f),
			new Color(0.75f, 0.75f, 0.75f, 1f),
			new Color(0.8f, 0.5f, 0.2f, 1f)
		};

		public Color[] GetFrameTint()
		{
			return FRAME_TINT;
		}

		public void ConfigureLabel(UILabel label)
		{
		}

		public void ConfigureScrollEffectsForScrollView(UIScrollView scrollView)
		{
		}
	}
}
