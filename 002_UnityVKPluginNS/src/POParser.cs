using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the gettext (.po) phrase readers: the text is read line by line, and each subclass
/// says how a line gives a phrase (parseLine) and how a phrase is written (toLine).
/// </summary>
public abstract class POParser : IParser
{
	protected const string MSG_ID = "msgid";
	protected const string MSG_STR = "msgstr";

	private Dictionary<string, string> mPhrases = new Dictionary<string, string>();

	public Dictionary<string, string> phrases
	{
		get { return mPhrases; }
	}

	public void Load(string fileName)
	{
		TextAsset file = Resources.Load(fileName) as TextAsset;
		Load(file);
	}

	public void Load(TextAsset file)
	{
		mPhrases = new Dictionary<string, string>();
		using (StringReader reader = new StringReader(file.text))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
				parseLine(line);
		}
	}

	/// <summary>A phrase read later replaces one with the same id.</summary>
	protected void addPhrase(string id, string str)
	{
		mPhrases[id] = str;
	}

	protected abstract void parseLine(string line);

	protected abstract string toLine(string id, string str);
}
