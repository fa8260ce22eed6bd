using UnityEngine;

namespace tutorial
{
	/// <summary>
	/// The main (first) tutorial runs while the player has not passed the tutorial level.
	/// CheckTutorialsActivation, called once the game data is loaded, starts watching the player:
	/// when the level passes the tutorial level, the first tutorial is complete and
	/// GameEventsDispatcher reports it once.
	/// </summary>
	public class TutorialManager : ResourceSingletonBehaviour<TutorialManager>
	{
		private bool mWatching;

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
			Debug.Log("[TutorialManager] main tutorial active");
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
		}
	}
}
