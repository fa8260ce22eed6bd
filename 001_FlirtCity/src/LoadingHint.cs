/*
 * Cycles localized loading hints on a label, changing every ChangeHintTime seconds. The list holds
 * the FCLocalization hints that HintLabelParser accepts for the player's level and for whether the
 * current scene is the loading scene, shuffled. It is rebuilt on locale change, on re-enable after
 * Start, and when the level changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingHint : MonoBehaviour
{
	public float ChangeHintTime;
	public UILabel HintLabel;

	private List<string> mHints;
	private float mHintTime;
	private int mHintIndex;
	private int mUserLevel;
	private bool mStarted;
	
	void Start()
	{
		mStarted = true;
        Singleton<FCLocalization>.instance.OnLocaleChanged += UpdateHints;
		UpdateHints();
	}
	
	void OnDestroy()
	{
		if (!EventDispatcher.appQuitting)
        {
            Singleton<FCLocalization>.instance.OnLocaleChanged -= UpdateHints;
		}
	}
	
	void OnEnable()
	{
		mHintTime = ChangeHintTime;
		// On first activation OnEnable runs before Start, so the mStarted guard leaves the first
		// build to Start.
		if (mStarted) UpdateHints();
	}
	
	void Update()
	{
		if (mHints == null)
			return;
		
		mHintTime += Time.deltaTime;
		
		// After each rebuild, mHintTime is set to ChangeHintTime, so the next Update shows a hint
		// immediately.
		if (mHintTime >= ChangeHintTime)
		{
			if (mUserLevel != Singleton<User>.instance.playerData.level)
				UpdateHints();
			
			mHintTime = 0;
			// The index advances before display and wraps to 0. It is not reset on rebuild, so the
			// first hint shown can be at index 1.
			mHintIndex++;
			if (mHintIndex >= mHints.Count) mHintIndex = 0;
			
			// An empty list leaves the label as it was.
			if (mHints.Count == 0)
				return;
			
			HintLabel.text = mHints[mHintIndex];
			HintLabel.gameObject.SetActive(true);
		}
	}
	
	void UpdateHints()
	{
        IDictionary<string, string> hints = Singleton<FCLocalization>.instance.GetHints();
		if (hints == null) return;
		
		// get hint list
		HintLabelParser hintLabelParser = new HintLabelParser();
		mHints = new List<string>();
		mUserLevel = Singleton<User>.instance.playerData.level;
		bool isLoadingScene = Singleton<SceneTeleporter>.instance.curScene.isLoadingScene;
		foreach (KeyValuePair<string, string> pair in hints)
		{
			if (hintLabelParser.IsMatch(pair.Key, mUserLevel, isLoadingScene))
			{
				mHints.Add(pair.Value);
			}
		}
		
		ArrayHelper.Shuffle(mHints);
		mHintTime = ChangeHintTime;
	}
	
}
