using System;
using System.Globalization;

/// <summary>
/// Wallpaper or floor. Colours are 0 to 255 RGB float triples that default to white { 255, 255, 255 }.
/// </summary>
[Serializable]
public class Wall : Furniture
{
	public float[]	topColor	= { 255, 255, 255 };
	public float[]	bottomColor	= { 255, 255, 255 };

	public string		patternName		= string.Empty;
	public float[]	patternColor	= { 255, 255, 255 };

	public Wall()
	{
	}

	/// <summary>
	/// Child names not listed here are ignored. float.Parse reads a dot as the decimal separator
	/// and throws on a non-numeric component.
	/// </summary>
	public override void ParseResources (ItemResourceData data)
	{
		foreach (var child in data.IterateChilds())
		{
			switch (child.name)
			{
			case "topColor":
				topColor = ParseColor(child);
				break;
			case "bottomColor":
				bottomColor = ParseColor(child);
				break;
			case "pattern":
				foreach (var patternChild in child.IterateChilds())
				{
					switch(patternChild.name)
					{
					case "clip":
						patternName = patternChild.value;
						break;
					case "color":
						patternColor = ParseColor(patternChild);
						break;
					}
				}

				break;

			case "icon":
				resourse.icon = child.value;
				break;
			}
		}
	}

	private static float[] ParseColor(ItemResourceData data)
	{
		return new float[] { float.Parse(data["r"], CultureInfo.InvariantCulture), float.Parse(data["g"], CultureInfo.InvariantCulture), float.Parse(data["b"], CultureInfo.InvariantCulture) };
	}
}
