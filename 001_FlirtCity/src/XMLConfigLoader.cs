/*
 * Fetches each named config as a TextAsset through the bundle manager. It passes each text to the
 * parse handler as it arrives, and calls onComplete after the last one before clearing its state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class XMLConfigLoader : IXMLConfigLoader, dlc.ILoadingBundleClient
{
	private List<string> m_RemainNames;
    private Action<string, string> m_ParseHandler;
    private Action m_OnComplete;

    public XMLConfigLoader()
    {
    }

    public void Load(string[] names, Action<string, string> parseHandler, Action onComplete)
    {
        this.m_ParseHandler = parseHandler;
        this.m_OnComplete = onComplete;

        this.m_RemainNames = new List<string>(names);

        foreach(var item in names)
        {
		    Singleton<dlc.BundleManager>.instance.Load(item, typeof (TextAsset), this);
        }
	}

	bool dlc.ILoadingBundleClient.needAssetsFromBundle { get { return false; } }

	void dlc.ILoadingBundleClient.OnLoadingComplete(string bundleName, UnityEngine.Object assetObj ) 
	{
		var content = assetObj as TextAsset;
		m_RemainNames.Remove(bundleName);
		m_ParseHandler(bundleName, content.text );
		// Returns while any requested name is still pending, so onComplete fires only after all
		// have been parsed.
		if(m_RemainNames.Count > 0) return;

		m_OnComplete();

		// Cleared after the callback so the loader keeps no references to the handlers or names.
		m_OnComplete = null;
		m_RemainNames = null;
		m_ParseHandler = null;
	}
}
