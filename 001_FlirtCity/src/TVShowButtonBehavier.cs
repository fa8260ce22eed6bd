using UnityEngine;

/// <summary>
/// Buttons around a finished show: a new show of the same type, or back to the show types.
/// </summary>
public class TVShowButtonBehavier : MonoBehaviour
{
	public void OnNewShowClick()
	{
		ShowLogic.TVShow show = Singleton<ShowLogic.TVShow>.instance;
		show.SelectType(show.GetShowType());
		Singleton<SceneTeleporter>.instance.GoByShortcut(SceneData.E_Name.Show.ToString());
	}

	public void OnExitClick()
	{
		Singleton<ShowLogic.TVShow>.instance.Reset();
		Singleton<SceneTeleporter>.instance.GoByShortcut(SceneData.E_Name.ShowTypeSelect.ToString());
	}
}
