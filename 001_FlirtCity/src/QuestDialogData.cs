using SimpleJSON;

/// <summary>
/// Pages with texts for specified quest.
/// </summary>
public class QuestDialogData
{
    private string[] _messages;
    private string[] _buttonLabels;
        
    /// <summary>
    ///   Count of quest pages.
    ///  </summary>
    public int messagesCount
    {
        get
        {
            if (_messages == null)
                return 0;
            return _messages.Length;
        }
    }

    /// <summary>
    /// Returns Text for quest page.
    /// </summary>
    /// <param name="a_index">Index of quest page.</param>
    public string GetMessage(int a_index)
    {
        return _messages[a_index];
    }

    /// <summary>
    ///  returns label for button on quest page.
    /// </summary>
    /// <param name="a_index">index of quest page</param>
    /// <returns></returns>
    public string GetButtonLabel(int a_index)
    {
        string _res = _buttonLabels[a_index];
        // An empty label, or one missing from a single-string dialog, falls back to the localized
        // "ET_OK".
        if (string.IsNullOrEmpty(_res))
        {
            _res =  Singleton<FCLocalization>.instance.GetStr("ET_OK");
        }

        return _res;
    }

    public QuestDialogData(JSONNode a_json)
    {
        JSONArray _array = a_json.AsArray;
        // A plain string becomes a one-page dialog with no button label. An empty value leaves the
        // arrays null, so messagesCount is 0 and any indexer call fails.
        if (_array == null)
        {
            var _single = a_json.Value;
            if(!string.IsNullOrEmpty(_single))
            {
                _messages = new string[1];
                _messages[0] = _single;
                _buttonLabels = new string[1];
            }
        }
        else
        {
            _messages = new string[_array.Count];
            _buttonLabels = new string[_array.Count];
            for (int i = 0; i < _array.Count; ++i)
            {
                _messages[i] = _array[i]["message"];
                _buttonLabels[i] = _array[i]["button"];
            }
        }
    }
}
