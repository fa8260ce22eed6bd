using UnityEngine;

/// <summary>
/// The effect played over the winning sector of the wheel of fortune; it is made once and reused.
/// </summary>
public class WOFSlotFXManager : BaseFXManager
{
	public GameObject selectFxRoot;
	public GameObject selectFxPrefab;

	private GameObject mSelectFxInstance;

	/// <summary>
	/// Nothing happens when animations are disabled.
	/// </summary>
	public void PlaySelectAnim()
	{
		if (!Settings.animationsEnabled || selectFxPrefab == null)
		{
			return;
		}
		if (mSelectFxInstance == null)
		{
			mSelectFxInstance = GameObjectUtils.AddChild(selectFxRoot != null ? selectFxRoot : gameObject, selectFxPrefab, false, true);
			NormalizeName(mSelectFxInstance);
		}
		mSelectFxInstance.SetActive(true);
	}

	public void StopSelectAnim()
	{
		if (mSelectFxInstance != null)
		{
			mSelectFxInstance.SetActive(false);
		}
	}
}
