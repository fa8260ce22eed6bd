/*
 * Long-term step that waits for the next scene load. It finishes with success only if that scene
 * matches the JSON "name".
 */
using System;
using SimpleJSON;

namespace QuestHelp
{
	public class QHLongSceneWaiting : QHLongTermCommand
	{
		private string _sceneName;

		public QHLongSceneWaiting( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}

		public override void Start()
		{
			// The step subscribes to scene loads here, and clear removes the handler again.
			Singleton<SceneTeleporter>.instance.OnSceneLoaded += OnSceneLoaded;
		}

		protected override void parseJson( JSONNode json )
		{
			_sceneName = json["name"];
		}

		protected override void clear()
		{
			base.clear();
			Singleton<SceneTeleporter>.instance.OnSceneLoaded -= OnSceneLoaded;
		}

		private void OnSceneLoaded()
		{
			bool isNeededScene = Singleton<SceneTeleporter>.instance.IsCurrentScene( _sceneName );
			// The first scene load ends the step either way: loading a different scene finishes it
			// with false.
			finish( isNeededScene );
		}
	}
}
