/*
 * Lazily creates a single skill-change effect under its root on the first play while animations
 * are enabled, then only toggles it on and off.
 */
using UnityEngine;

public class PlayerPanelFX : BaseFXManager
{
	public GameObject skillChangeFxRoot;
	public GameObject skillChangeFxPrefab;
	private GameObject skillChangeFxInstance;

	public void PlayChangeSkillAnim()
	{
		if (Settings.animationsEnabled)
		{
			if(skillChangeFxInstance == null)
			{
				skillChangeFxInstance = GameObjectUtils.AddChild(skillChangeFxRoot, skillChangeFxPrefab, false, false);
			}

			skillChangeFxInstance.SetActive(true);
		}

	}

	public void StopChangeSkillAnim()
	{
		if(skillChangeFxInstance != null)
		{
			skillChangeFxInstance.SetActive(false);
		}
	}
}
