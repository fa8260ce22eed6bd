using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One parameter row of a consumable: a stat icon and its value, or the duration in hours.
/// </summary>
public class BuffParameter : MonoBehaviour
{
	const int ENERGY_STAT_INDEX = 3;

	/// <summary>
	/// Indexed by the position in Item.stats; the last entry is the duration icon.
	/// </summary>
	static readonly string[] STAT_ICONS =
	{"liter-K_phone", "liter-I_phone", "liter-C_phone", "icon_lightning", "heart-red_phone", "icon_clock"};

	public UISprite icon;
	public UILabel valueLabel;

	public static bool HasValue(string stat)
	{
		return !string.IsNullOrEmpty(stat) && stat != "0";
	}

	/// <summary>
	/// Fills the rows in order with the stats that have a value, then the duration when positive.
	/// Rows left over are hidden when hideUnused is set, and left as they are otherwise.
	/// </summary>
	public static void UpdateParams(List<BuffParameter> parameters, string[] stats, int duration, bool hideUnused = false)
	{
		int index = 0;
		for (int i = 0; i < stats.Length && index < parameters.Count; i++)
		{
			if (!HasValue(stats[i]))
				continue;

			parameters[index].SetStat(i, stats[i]);
			index++;
		}

		if (duration > 0 && index < parameters.Count)
		{
			parameters[index].SetDuration(duration);
			index++;
		}

		for (int i = index; i < parameters.Count; i++)
		{
			if (hideUnused)
				parameters[i].gameObject.SetActive(false);
		}
	}

	public void UpdateAsEnergy(string[] stats)
	{
		SetStat(ENERGY_STAT_INDEX, stats[ENERGY_STAT_INDEX]);
	}

	public void SetStat(int statIndex, string value)
	{
		gameObject.SetActive(true);
		if (icon != null)
			icon.spriteName = STAT_ICONS[statIndex];
		string text = value ?? string.Empty;
		// Positive values get a "+"; negative ones already start with '-'.
		if (text.Length > 0 && text[0] != '-')
			text = "+" + text;
		valueLabel.text = text;
	}

	public void SetDuration(int hours)
	{
		gameObject.SetActive(true);
		if (icon != null)
			icon.spriteName = STAT_ICONS[STAT_ICONS.Length - 1];
		valueLabel.text = hours + Singleton<FCLocalization>.instance.GetStr("ET_HOUR_SHORT");
	}
}
