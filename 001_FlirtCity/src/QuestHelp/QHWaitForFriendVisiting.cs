/*
 * Waits until the house scene shows a friend's house. It finishes true at once if a friend owner
 * is already set, and otherwise on the scene's visit event.
 */
using SimpleJSON;
using System;

namespace QuestHelp
{
	public class QHWaitForFriendVisiting : QHCommand
	{
		private HouseSceneLogic m_SceneLogic;
		
		public QHWaitForFriendVisiting( JSONNode json, Action<bool> onFinish )
			: base( json, onFinish )
		{
			
		}
		
		public override void Start()
		{
			base.Start();
			m_SceneLogic = GameObjectUtils.GetObjectWithTag<HouseSceneLogic>( "GameController" );
			// The owner is checked before subscribing, so a visit that has already happened is not
			// missed.
			if ( m_SceneLogic.friendOwner != null )
				onFriendVisit();
			else
				m_SceneLogic.OnVisitFriend += onFriendVisit;
				
		}
		
		protected override void clear()
		{
			// m_SceneLogic is assigned in Start, so clear relies on Start having run.
			m_SceneLogic.OnVisitFriend -= onFriendVisit;
			m_SceneLogic = null;
			base.clear();
		}
		
		protected override bool needToFinishOnSceneUnload { get { return true; } }
		
		private void onFriendVisit()
		{
			finish( true );
		}
	}
}
