/*
 * Loads a two-column CSV text asset from Resources into a key-to-phrase dictionary, exposed
 * through the IParser phrases property. Load(string) resolves the asset and passes it to
 * Load(TextAsset). That method wraps the text in a stream, reads rows with CsvFileReader and
 * builds a new dictionary on each call.
 */
using System.Collections.Generic;
using System.IO;
using LocalizationTool.CsvTool;
using UnityEngine;

public class CsvParser : IParser
{
    Dictionary<string, string> mDictionary;

    #region IParser implementation
    public void Load (string fileName)
    {
        TextAsset file = Resources.Load(fileName) as TextAsset;
        Load (file);
    }
    #endregion

    public void Load(TextAsset file)
    {
    	using (Stream s = GenerateStreamFromString(file.text))
		using (var csvReader = new CsvFileReader(s, EmptyLineBehavior.NoColumns))

		{
    		List<string> row = new List<string>();
    		// Replaced on every load, so phrases from an earlier file do not carry over.
    		mDictionary = new Dictionary<string, string>();
			while (csvReader.ReadRow(row))
			{
				if (row.Count == 0) continue; // an empty line holds no phrase
				// Keys are trimmed and values kept as read; a duplicate key makes Dictionary.Add
				// throw.
				mDictionary.Add(row[0].Trim(), row[1]);
			}
		}
    }

	public static Stream GenerateStreamFromString(string s)
	{
    	MemoryStream stream = new MemoryStream();
    	StreamWriter writer = new StreamWriter(stream);
    	writer.Write(s);
    	writer.Flush();
    	// Rewinding is needed because the writer leaves the position at the end, where the reader
    	// would find nothing.
    	stream.Position = 0;
    	return stream;
    }

    #region IParser implementation

    public Dictionary<string, string> phrases {
        get {
            return mDictionary;
        }
    }
    #endregion
}
