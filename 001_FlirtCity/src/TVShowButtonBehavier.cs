using UnityEngine;
using winSystem;

/// <summary>
/// Buttons around a finished show: a new show of the same type, or back to the show types. The win
/// window sends Exit by name; the lose window's buttons call them.
/// </summary>
public class TVShowButtonBehavier : MonoBehaviour
{
	void Start()
	{
		LoseShowWindow lose = (LoseShowWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.LoseShowWindow);
		lose.OnCloseBtn = Exit;
		lose.OnNewShowBtn = OnNewShowClick;
	}

	public void OnNewShowClick()
	{
		ShowLogic.TVShow show = Singleton<ShowLogic.TVShow>.instance;
		show.SelectType(show.GetShowType());
		Singleton<SceneTeleporter>.instance.GoByShortcut(SceneData.E_Name.Show.ToString());
	}

	public void Exit()
	{
		Singleton<ShowLogic.TVShow>.instance.Reset();
		Singleton<SceneTeleporter>.instance.GoByShortcut(SceneData.E_Name.ShowTypeSelect.ToString());
	}
}
