using SimpleJSON;
using UnityEngine;

namespace tutorial
{
	/// <summary>
	/// The main (first) tutorial runs while the player has not passed the tutorial level.
	/// CheckTutorialsActivation, called once the game data is loaded, starts watching the player
	/// and runs the tutorial's steps (Resources "MainTutorial") in its view (the "TutorialRoot"
	/// prefab) once the player is in the city. When the level passes the tutorial level, the first
	/// tutorial is complete and GameEventsDispatcher reports it once.
	/// </summary>
	public class TutorialManager : ResourceSingletonBehaviour<TutorialManager>
	{
		private const string VIEW_RESOURCE = "TutorialRoot";
		private const string DATA_RESOURCE = "MainTutorial";

		private bool mWatching;
		private TutorialScenario mScenario;

		public bool isMainTutorialShouldStart
		{
			get { return Singleton<User>.instance.IsStartTutorial(); }
		}

		public void CheckTutorialsActivation()
		{
			if (mWatching || !isMainTutorialShouldStart)
				return;

			mWatching = true;
			Singleton<User>.instance.OnResourcesChange += OnUserChanged;
			Singleton<GameModel>.instance.OnGameRestart += StopWatching;
			Singleton<SceneTeleporter>.instance.OnSceneLoaded += StartInCity;
			Debug.Log("[TutorialManager] main tutorial active");
			StartInCity();
		}

		/// <summary>
		/// The steps start once, when the city is loaded (at once when the player is there).
		/// </summary>
		private void StartInCity()
		{
			SceneTeleporter teleporter = Singleton<SceneTeleporter>.instance;
			if (teleporter.loadingInProgress || !teleporter.IsCurrentScene(SceneData.E_Name.City))
				return;

			teleporter.OnSceneLoaded -= StartInCity;
			TutorialRoot view = GameObjectUtils.AddChild(gameObject, Resources.Load<TutorialRoot>(VIEW_RESOURCE), true, false);
			mScenario = new TutorialScenario(view, OnScenarioFinish);
			mScenario.StartScenario(JSON.Parse(Resources.Load<TextAsset>(DATA_RESOURCE).text).AsArray);
		}

		private void OnScenarioFinish(bool termination)
		{
			mScenario = null;
		}

		private void OnUserChanged()
		{
			if (isMainTutorialShouldStart)
				return;
			StopWatching();
			GameEventsDispatcher.DispatchFirstTutorialComplete();
		}

		private void StopWatching()
		{
			if (!mWatching)
				return;
			mWatching = false;
			Singleton<User>.instance.OnResourcesChange -= OnUserChanged;
			Singleton<GameModel>.instance.OnGameRestart -= StopWatching;
			Singleton<SceneTeleporter>.instance.OnSceneLoaded -= StartInCity;
			if (mScenario != null)
				mScenario.Terminate();
		}
	}
}
