/*
 * Reports a "newSession" statistics event when the app resumes after a pause longer than 300
 * seconds, sending the pause length rounded to whole seconds. Pauses before the game has loaded
 * are ignored, and Init must run to subscribe.
 */
using UnityEngine;
using Statistics;
using SimpleJSON;

namespace Game {
	public static class SessionTracker {
		
		const float NEW_SESSION_INTERVAL = 300f;
		
		static float sStartPauseTime = 0f;
		
		public static void Init() {
			SingletonBehaviour<EventDispatcher>.instance.OnAppPaused += OnApplicationPause;
		}
		
		static void OnApplicationPause(bool paused) {
			if (!GameModel.gameLoaded)
				return;
			if (paused) {
				sStartPauseTime = Time.realtimeSinceStartup;
			} else {
				float pauseTime = Time.realtimeSinceStartup - sStartPauseTime;
				Debug.Log("[Game.SessionTracker] interval: " + pauseTime);
				if (pauseTime > NEW_SESSION_INTERVAL) {
					JSONClass dict = new JSONClass();
					dict["pause"] = (Mathf.RoundToInt(pauseTime)).ToString();
					StatisticsEvent.TrackEvent("newSession", dict);
				}
			}
		}
		
	}
	
}
