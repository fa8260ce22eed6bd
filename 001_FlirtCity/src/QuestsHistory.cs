/*
 * Remembers which quests the user has opened by keeping them in the user settings: ordinary quest
 * IDs as a JSON array under one key, and the savingID of a single opened auto quest under another,
 * overwritten each time. The stored data is loaded lazily on the first IsQuestNew call and dropped
 * by Reset so it is read again. An auto quest counts as seen only while its savingID equals the
 * stored one.
 */
using System.Collections.Generic;
using SimpleJSON;

public class QuestsHistory
{
	private const string SAVE_KEY = "openedQuests";
	private const string AUTO_SAVE_KEY = "autoQuest";
	private readonly IDictionary<int, Quests.Data> mQuests;
	private JSONArray mOpenedQuests;

	public QuestsHistory(IDictionary<int, Quests.Data> quests)
	{
		mQuests = quests;
	}

	public void Reset()
	{
		mOpenedQuests = null;
	}

	public void OnQuestOpened(Quests.Data quest)
	{
		// This call also loads mOpenedQuests, which the Add calls below need.
		if (IsQuestNew(quest.id))
		{
			if (quest.isAutoQuest)
			{
				Singleton<User>.instance.settings.SetValue(AUTO_SAVE_KEY, quest.savingID);
				// Kept in the loaded list too, as loading does, so a refreshed quest list finds it.
				mOpenedQuests.Add(quest.savingID);
			}
			else
			{
				mOpenedQuests.Add(quest.savingID);
				Singleton<User>.instance.settings.SetValue(SAVE_KEY, mOpenedQuests);
			}
			Singleton<User>.instance.settings.Save();
		}
	}

	public bool IsQuestNew(int id)
	{
		return IsQuestNew(id.ToString());
	}

	public bool IsQuestNew(string id)
	{
		//чтение данных
		if (mOpenedQuests == null)
		{
			var someOpenedQuests = Singleton<User>.instance.settings.GetValue(SAVE_KEY);//сохраняли из параметра открытых квестов
			var someOpenedAutoQuest = Singleton<User>.instance.settings.GetValue(AUTO_SAVE_KEY);//и из параметра открытого переодического квеста
			if (someOpenedQuests != null)
			{
				mOpenedQuests = someOpenedQuests.AsArray;
				if (someOpenedAutoQuest != null)
				{
					//добавляем квест в конец
					mOpenedQuests.Add(someOpenedAutoQuest);
				}
			}
			else if (someOpenedAutoQuest != null)
			{
				mOpenedQuests = new JSONArray();
				mOpenedQuests.Add(someOpenedAutoQuest);
			}
			if (mOpenedQuests == null)
			{
				mOpenedQuests = new JSONArray();
			}
		}

		int intid = 0;
		Quests.Data qData;
		// For a listed auto quest only the stored auto value matters; e.g. a stored "daily" makes
		// it new unless its savingID is "daily".
		if (int.TryParse(id, out intid) && mQuests.TryGetValue(intid, out qData) && qData.isAutoQuest)
		{
			var a_autoquestid = Singleton<User>.instance.settings.GetValue(AUTO_SAVE_KEY);
			if (a_autoquestid != null)
			{
				return a_autoquestid.Value != qData.savingID;
			}
			return true;
		}

		// Otherwise the ID is found by exact string match, e.g. with "12" and "40" stored, "40" is
		// not new and "41" is.
		for (int i = 0; i < mOpenedQuests.Count; ++i)
		{
			if (mOpenedQuests[i].Value == id)
			{
				return false; //нашли в открытых квестах? Мы знаем его!
			}
		}
		return true;
	}
}
