using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The languages the game offers and the one in use. The choice is kept on the device
/// (PlayerPrefs), so it outlives a restart; without one the device language is used when offered,
/// else the first language.
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
	private const string KEY_LOCALE = "FCLocale";

	private readonly List<LocaleObject> mLanguages = new List<LocaleObject>
	{
		new LocaleObject("ru", SystemLanguage.Russian, "Русский", "flag_ru", true),
		new LocaleObject("en", SystemLanguage.English, "English", "flag_en", true),
	};

	private LocaleObject mCurrent;

	public IEnumerable<LocaleObject> availableLanguages { get { return mLanguages; } }

	public LocaleObject currentLocaleObject
	{
		get
		{
			if (mCurrent == null)
			{
				string saved = PlayerPrefs.GetString(KEY_LOCALE, string.Empty);
				mCurrent = FindById(saved) ?? FindByLanguage(Application.systemLanguage) ?? mLanguages[0];
			}
			return mCurrent;
		}
	}

	public SystemLanguage currentLocale { get { return currentLocaleObject.language; } }

	public LocaleObject FindById(string id)
	{
		if (string.IsNullOrEmpty(id)) return null;
		return mLanguages.Find(l => l.id == id);
	}

	public LocaleObject FindByLanguage(SystemLanguage language)
	{
		return mLanguages.Find(l => l.language == language);
	}

	/// <summary>
	/// Makes the language the current one and keeps it; a language not offered changes nothing.
	/// </summary>
	public void SetLocale(SystemLanguage language)
	{
		LocaleObject locale = FindByLanguage(language);
		if (locale == null) return;
		mCurrent = locale;
		PlayerPrefs.SetString(KEY_LOCALE, locale.id);
		PlayerPrefs.Save();
	}

	static readonly Regex sPluralGroup = new Regex(@"\{([^{}|]*(?:\|[^{}|]*)+)\}");
	static readonly Regex sNumber = new Regex(@"-?\d+");

	/// <summary>
	/// Picks the plural form in each group "{one|few|many}" (two forms: "{one|other}") by the last
	/// number before the group, with the rules of the current language,
	/// e.g. "5 {игрок|игрока|игроков}" gives "5 игроков".
	/// </summary>
	public string HandlePlural(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		var sb = new StringBuilder();
		int last = 0;
		foreach (Match m in sPluralGroup.Matches(text))
		{
			string before = text.Substring(0, m.Index);
			MatchCollection numbers = sNumber.Matches(before);
			sb.Append(text, last, m.Index - last);
			string[] forms = m.Groups[1].Value.Split('|');
			if (numbers.Count == 0)
			{
				sb.Append(m.Value);
			}
			else
			{
				long n = long.Parse(numbers[numbers.Count - 1].Value);
				sb.Append(forms[PluralIndex(n, forms.Length)]);
			}
			last = m.Index + m.Length;
		}
		sb.Append(text, last, text.Length - last);
		return sb.ToString();
	}

	private int PluralIndex(long n, int formsCount)
	{
		n = n < 0 ? -n : n;
		int index;
		if (formsCount >= 3 && currentLocale == SystemLanguage.Russian)
		{
			long d10 = n % 10, d100 = n % 100;
			if (d10 == 1 && d100 != 11) index = 0;
			else if (d10 >= 2 && d10 <= 4 && (d100 < 12 || d100 > 14)) index = 1;
			else index = 2;
		}
		else
		{
			index = n == 1 ? 0 : 1;
		}
		return Mathf.Min(index, formsCount - 1);
	}
}
