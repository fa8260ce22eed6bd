using UnityEngine;

/// <summary>
/// Fills labels with localized texts by key; a prefix picks a group of keys ("" for none).
/// </summary>
public class LocalizationObject : MonoBehaviour
{
	public void SetLabelKey(string prefix, UILabel label, string key)
	{
		if (label == null)
		{
			return;
		}
		label.text = Singleton<FCLocalization>.instance.GetStr(prefix + key);
	}
}
