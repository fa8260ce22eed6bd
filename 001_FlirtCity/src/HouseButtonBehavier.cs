using UnityEngine;

/// <summary>
/// Handlers of the house scene's own buttons: leaving the house.
/// </summary>
public class HouseButtonBehavier : MonoBehaviour
{
	public void ExitHouse()
	{
		Singleton<SceneTeleporter>.instance.TryDismissActiveScene();
	}
}
