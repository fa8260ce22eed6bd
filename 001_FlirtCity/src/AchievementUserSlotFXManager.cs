/*
 * Shows or hides one passive effect for an achievement slot. The effect is made on the first
 * PlayPassive call while animations are enabled and is only toggled after that, because
 * StopPassive keeps the instance for reuse.
 */
using UnityEngine;


public class AchievementUserSlotFXManager : BaseFXManager
{
	public GameObject passiveFxRoot;
	public GameObject passiveFxPrefab;

	private GameObject passiveFxInstance;

	public void PlayPassive()
	{
		if(Settings.animationsEnabled)
		{
			if(passiveFxInstance == null)
			{
				passiveFxInstance = GameObjectUtils.AddChild(passiveFxRoot, passiveFxPrefab, false, true);
				NormalizeName(passiveFxInstance);
			}
			passiveFxInstance.SetActive(true);
		}
	}

	public void StopPassive()
	{
		if(passiveFxInstance != null)
		{
			passiveFxInstance.SetActive(false);
		}
	}
}
