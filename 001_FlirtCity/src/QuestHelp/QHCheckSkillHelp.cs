/*
 * Quest-help step whose PreStart succeeds only when the house being viewed belongs to a friend and
 * the inbox friend-help service reports that friend can help with the skill from the "skill" key.
 * Once started it finishes with success at once, and a scene unload ends it with failure.
 */
namespace QuestHelp {

	using System;

	using SimpleJSON;


	public class QHCheckSkillHelp : QHCommand {

		private int m_Skill;

		public QHCheckSkillHelp( JSONNode json, Action<bool> onFinish )
			: base( json, onFinish ) {
		}

		#region Override methods

		public override bool PreStart() {
			HouseSceneLogic gcHSL = GameObjectUtils.GetObjectWithTag<HouseSceneLogic>( "GameController" );
			if( gcHSL.friendOwner == null ) {
				return false;
			}

			return Singleton<Inbox>.instance.friendsHelp.CanHelp( gcHSL.friendOwner.systemId, m_Skill );
		}

		public override void Start() {
			base.Start();
			finish( true );
		}

		protected override bool needToFinishOnSceneUnload {
			get { return true; }
		}

		protected override void parseJson( JSONNode json ) {
			base.parseJson( json );
			m_Skill = json["skill"].AsInt;
		}
		#endregion
	}
}
