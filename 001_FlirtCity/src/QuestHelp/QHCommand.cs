/*
 * Base for quest-help guide steps. Each one starts with an empty QHViewData, and PreStart accepts
 * by default. Start subscribes to the guide's press events and the scene teleporter's unload
 * event, which clear removes again. Any press ends the step with failure unless a subclass
 * overrides OnPress, and a scene unload does so only when the subclass asks for it.
 */
using System;

using guidance;

using SimpleJSON;


namespace QuestHelp {
	public abstract class QHCommand : GuideCommand {
		private const float DEF_MAX_TIME = 7f;
		protected QHViewData _viewData;
		private float _maxTime;

		/// <summary>
		/// Subclasses decide whether leaving the scene aborts the step; QHCheckSkillHelp returns
		/// true.
		/// </summary>
		protected abstract bool needToFinishOnSceneUnload {
			get;
		}

		protected QHCommand( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish ) {
		}

		#region Override methods

		public override bool PreStart() {
			return true;
		}

		public override void Start() {
			guidance.GuideEventHandler eventHandler = SingleSceneBehaviour<GuideEventHandler>.instance;
			eventHandler.PressHandler += OnPress;
			Singleton<SceneTeleporter>.instance.OnSceneUnloaded += OnSceneUnload;
		}

		public override GuideViewData GetViewData() {
			return _viewData;
		}

		#endregion

		#region GuideCommand implement
		protected override void parseJson( JSONNode json ) { 
		}
		protected override void clear() {
			guidance.GuideEventHandler eventHandler = SingleSceneBehaviour<GuideEventHandler>.instance;
			eventHandler.PressHandler -= OnPress;
			Singleton<SceneTeleporter>.instance.OnSceneUnloaded -= OnSceneUnload;
		}
		#endregion
		protected virtual void OnPress( bool a_down ) {
			finish( false );
		}


		#region GuideCommand implement
		protected override void init() {
			_viewData = new QHViewData();
		}
		#endregion
		private void OnSceneUnload() {
			if( needToFinishOnSceneUnload ) {
				finish( false );
			}
		}
	}
}
