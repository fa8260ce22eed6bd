using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game's texts in the current language, by tag. A language's texts are the CSV text asset
/// Resources/Localization/&lt;language id&gt; (tag, text per row). A tag without a text reads as
/// itself. OnLocaleChanged fires each time a language's texts are loaded.
/// </summary>
public class FCLocalization : Singleton<FCLocalization>
{
	public const string RESOURCE_PATH = "Localization/";
	private const string HINT_MARK = "hint";

	private Dictionary<string, string> mPhrases = new Dictionary<string, string>();
	private readonly LocaleIconManager mIconManager = new LocaleIconManager();

	public event Action OnLocaleChanged;

	/// <summary>The language whose texts are loaded, null before the first load.</summary>
	public string loadedLocale { get; private set; }

	public LocaleIconManager iconManager { get { return mIconManager; } }

	public string GetStr(string tag)
	{
		if (string.IsNullOrEmpty(tag)) return string.Empty;
		string text;
		return mPhrases.TryGetValue(tag, out text) ? text : tag;
	}

	public bool HasStr(string tag)
	{
		return tag != null && mPhrases.ContainsKey(tag);
	}

	/// <summary>
	/// Loads the texts of the current language and reports the change.
	/// </summary>
	public void LoadLocaleFromServer()
	{
		LoadLocale(Singleton<LocalizationManager>.instance.currentLocaleObject.id);
	}

	/// <summary>
	/// The server names the player's language at login. A language other than the current one is
	/// switched to (its texts load, OnLocaleChanged fires) and true is returned.
	/// </summary>
	public bool CheckLocaleSwitching(JSONNode language)
	{
		string id = language != null ? language.Value : null;
		LocalizationManager manager = Singleton<LocalizationManager>.instance;
		LocaleObject locale = manager.FindById(id);
		if (locale == null || locale == manager.currentLocaleObject) return false;
		manager.SetLocale(locale.language);
		LoadLocale(locale.id);
		return true;
	}

	private void LoadLocale(string id)
	{
		var phrases = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(RESOURCE_PATH + id) as TextAsset;
		if (asset != null)
		{
			try
			{
				CsvParser parser = new CsvParser();
				parser.Load(asset);
				phrases = parser.phrases;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		else
		{
			Debug.LogWarning("[FCLocalization] no texts for " + id);
		}
		mPhrases = phrases;
		loadedLocale = id;
		SaveCalls.Call(OnLocaleChanged);
	}

	/// <summary>
	/// The loading hints: every text whose tag holds "hint"; null before any texts are loaded.
	/// </summary>
	public IDictionary<string, string> GetHints()
	{
		if (loadedLocale == null) return null;
		var hints = new Dictionary<string, string>();
		foreach (var kv in mPhrases)
		{
			if (kv.Key.IndexOf(HINT_MARK, StringComparison.OrdinalIgnoreCase) >= 0) hints.Add(kv.Key, kv.Value);
		}
		return hints;
	}

	/// <summary>
	/// A time left as text: "H:MM:SS", or "M:SS" under an hour when shortFormat is set, with the
	/// days first ("2d 3:04:05") past a day. A negative time throws NegativeTimeException.
	/// </summary>
	public string LocalizeTime(int seconds, bool shortFormat = false)
	{
		if (seconds < 0) throw new StringUtils.NegativeTimeException(seconds);
		int days = seconds / 86400;
		int hours = seconds / 3600 % 24;
		int minutes = seconds / 60 % 60;
		int secs = seconds % 60;
		string time;
		if (shortFormat && days == 0 && hours == 0) time = string.Format("{0}:{1:00}", minutes, secs);
		else time = string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
		if (days > 0)
		{
			string daySign = HasStr("ET_DAY_SHORT") ? GetStr("ET_DAY_SHORT") : "d";
			time = days + daySign + " " + time;
		}
		return time;
	}

	/// <summary>
	/// The flag pictures of the languages, Resources/LocaleIcons/&lt;icon name&gt;.
	/// </summary>
	public class LocaleIconManager
	{
		private readonly Dictionary<string, Texture2D> mIcons = new Dictionary<string, Texture2D>();

		public Texture2D GetIcon(string iconName)
		{
			Texture2D icon;
			if (!mIcons.TryGetValue(iconName, out icon) || icon == null)
			{
				icon = Resources.Load<Texture2D>("LocaleIcons/" + iconName);
				mIcons[iconName] = icon;
			}
			return icon;
		}
	}
}
