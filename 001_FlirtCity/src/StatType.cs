/*
 * Maps each main stat to its UI assets: background image, header color, icon and slider name,
 * looked up by the enum's integer value.
 */
using UnityEngine;


public static class StatType
{
	public enum EMain
	{
		Strength 		= 0,
		Intellect 		= 1,
		Style 			= 2,
		HouseDesign 	= 3
	}

	/// <summary>
	/// HouseDesign (3) has an entry only in ICON_NAME; the other arrays hold just the three skill
	/// stats.
	/// </summary>
	public const int COUNT = 3;

	private static readonly string[] BACK_IMG_NAME = new string[]
	{
		"wind_blue+rose_phone",
		"wind_blue+green_phone",
		"wind_blue+yell_phone"
	};
	
	private static readonly Color[] BACK_HEADER_COLOR = new Color[]
	{
		new Color32(163, 0, 107, 255),
		new Color32(0, 153, 61, 255),
		new Color32(194, 103, 0, 255)
	};

	private static readonly string[] ICON_NAME = new string[]
	{
		"liter-K_phone",
		"liter-I_phone",
		"liter-C_phone",
		"houseStyleIcon"
	};

	private static readonly string[] SLIDER_NAMES = new string[]
	{
		"slider_beauty",
		"slider_int",
		"slider_style"
	};

	/// <summary>
	/// Each lookup casts the enum to an array index, so array order must match EMain order:
	/// Strength 0, Intellect 1, Style 2.
	/// </summary>
	public static string GetBackImg(EMain type)
	{
		return BACK_IMG_NAME[(int)type];
	}

	public static Color GetHeader(EMain type)
	{
		return BACK_HEADER_COLOR[(int)type];
	}

	public static string GetIcon(EMain type)
	{
		return ICON_NAME[(int)type];
	}

	public static string GetSliderName(EMain type)
	{
		return SLIDER_NAMES[(int)type];
	}
}
