/*
 * Shows, reads and stores share toggles backed by PlayerPrefs ints, where 1 means on and any other
 * or missing value means off.
 */
using UnityEngine;
using Social;

public static class ShareSettingsHelper{
    
	public static void SetToggleValue(string toggleKey, UIToggle toggle, bool showToggle){
        // Outside a real social network, the toggle is hidden and forced off.
        if (showToggle && !SNManager.instance.network.isRealNetwork){
            showToggle = false;
        }

		toggle.gameObject.SetActive(showToggle);
		toggle.enabled = showToggle;

		toggle.value = showToggle && GetBoolValue(toggleKey);
	}
	
	public static void SaveToggleValue(string toggleKey, UIToggle toggle){
		// Only a visible toggle whose value has changed is written.
		if(toggle.gameObject.activeSelf && toggle.value != GetBoolValue(toggleKey))
		{
			PlayerPrefs.SetInt(toggleKey, toggle.value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
		
	private static bool GetBoolValue(string toggleKey){
		return PlayerPrefs.GetInt(toggleKey, 0) == 1;
	}
}
