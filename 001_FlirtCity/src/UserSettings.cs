/*
 * Holds the user's settings as a JSON object received from the server, and sends the whole object
 * back, debounced, after changes. Parse must run before the setters, since _jsonData stays null
 * until then; the getters instead fall back to their defaults.
 */
using System;
using SimpleJSON;

public class UserSettings
{
	public const float SAVE_DELAY = 2f;


	private JSONClass _jsonData;

	public event Action OnSettingsLoaded;


	public UserSettings()
	{
	}

	public void Reset()
	{
		_jsonData = null;
		Singleton<Timer>.instance.Remove(OnSaveCallback);
	}

	public void Parse(JSONNode a_serverJson)
	{
		// Only the first Parse after construction or Reset takes effect; later server data is
		// ignored.
		if (_jsonData != null)
		{
			return;
		}

		_jsonData = a_serverJson.AsObject;

		// Non-object input becomes an empty object, so the setters work even when the server sent
		// nothing usable.
		if (_jsonData == null)
		{
			_jsonData = new JSONClass();
		}

		SaveCalls.Call(OnSettingsLoaded);
	}

	public void Save()
	{
		// Save calls made while a save is pending are absorbed, so several changes within two
		// seconds produce one request.
		if (Singleton<Timer>.instance.HasCallback(OnSaveCallback))
		{
			return;
		}

		Singleton<Timer>.instance.AddDelayCall(OnSaveCallback, SAVE_DELAY);
	}

	public void SetValue(string a_key, JSONNode a_value)
	{
		_jsonData[a_key] = a_value;		

	}

	public void SetInt(string a_key, int a_value)
	{
		SetValue(a_key, new JSONData(a_value));
	}

	public void SetBool(string a_key, bool a_value)
	{
		SetValue(a_key, new JSONData(a_value));
	}

	public void SetFloat(string a_key, float a_value)
	{
		SetValue(a_key, new JSONData(a_value));
	}

	public void SetString(string a_key, string a_value)
	{
		SetValue(a_key, new JSONData(a_value));
	}

	public JSONNode GetValue(string a_key)
	{
		if (_jsonData == null)
		{
			return null;
		}

		JSONNode jsonNode;

		if (JsonUtils.TryGetValue(_jsonData, a_key, out jsonNode))
		{
			return jsonNode;
		}

		return null;
	}

	public int GetInt(string a_key, int a_defValue)
	{
		JSONNode node = GetValue(a_key);

		return node == null ? a_defValue : node.AsInt;
	}

	public bool GetBool(string a_key, bool a_defValue)
	{
		JSONNode node = GetValue(a_key);

		return node == null ? a_defValue : node.AsBool;
	}

	public float GetFloat(string a_key, float a_defValue)
	{
		JSONNode node = GetValue(a_key);

		return node == null ? a_defValue : node.AsFloat;
	}

	public string GetString(string a_key, string a_defValue)
	{
		JSONNode node = GetValue(a_key);

		return node == null ? a_defValue : node.Value;
	}

	private void OnSaveCallback()
	{
		JSONClass json = new JSONClass();

		// The full settings object is nested under the "settings" key of the update request.
		json["settings"] = _jsonData;

        SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(RequestBehaviour.Requests.updateUserData, json.ToString());
    }
}
