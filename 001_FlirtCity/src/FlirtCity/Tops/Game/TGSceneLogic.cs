/*
 * Scene controller for the tops screen. When loading finishes, it registers itself with the scene
 * history and initialises the main window with all tops data, a new presenter and whatever state
 * ApplyState restored. The history state is one slash-separated string holding the tab index, the
 * selected player id and the first-toggle flag.
 */
using UnityEngine;

using FlirtCity.Tops.Interface;
using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Game
{
	public class TGSceneLogic : ObjectsLoadingManager, Scene.History.ISHObject
	{
		public TIMainWindow mainWindow;

		private string _savedTabNameOrTabIndex;
		private string _savedSelectedPlayerID;
		private bool _savedFirstTab;

		/*************************************************/
		#region ObjectsLoadingManager implementation

		protected override void OnSceneLoadFinish()
		{
			mainPartFinished = true;
			_savedFirstTab = true;

			Singleton<SceneTeleporter>.instance.OnSceneHistoryObjectLoaded(this);

			mainWindow.Init(
				Singleton<TGDataManager>.instance.allData, 
				new TGCategoryPresenter(),
				_savedTabNameOrTabIndex,
				_savedSelectedPlayerID,
				_savedFirstTab);
		}

		#endregion
		
		/*************************************************/
		#region ISHObject

		public Scene.History.SHData GetCurrentState()
		{
			// Example: tab 2, player "abc" and the first toggle give "2/abc/True". With no
			// selection the id part is empty, giving "2//True".
			string data = string.Format("{0}/{1}/{2}", 
				mainWindow.activeTabIndex, 
				mainWindow.selectedPlayerID,
				mainWindow.isFirstTab);
			return new Scene.History.SHData(data);
		}

		public void ApplyState(Scene.History.SHData a_state, bool a_sceneStart)
		{
			try
			{
				_savedFirstTab = true;

				string[] tabAndPlayerIndexes = a_state.data.Split('/');
	
				// first parameter is the "tag name" or "tab index"
				_savedTabNameOrTabIndex = tabAndPlayerIndexes[0];

				// maybe second parameter are present
				if (tabAndPlayerIndexes.Length == 3)
				{
					_savedSelectedPlayerID = tabAndPlayerIndexes[1];
					_savedFirstTab = bool.Parse(tabAndPlayerIndexes[2]);
				}
			}
			catch (System.Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
			}
		}
		
		#endregion
	}
}
