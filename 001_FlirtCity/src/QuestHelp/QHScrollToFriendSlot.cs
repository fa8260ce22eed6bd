/*
 * Scrolls the friends panel to one player's slot, then finishes true when the scroll callback
 * fires. PreStart refuses when no player is found, so Start can use that player's id.
 */
using System;
using SimpleJSON;

namespace QuestHelp
{
	public class QHScrollToFriendSlot : QHCommand
	{
		public QHScrollToFriendSlot( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		public override bool PreStart()
		{
			if ( !base.PreStart() )
				return false;
			
			return GetPlayer() != null;
		}
		
		public override void Start()
		{
			base.Start();
			Player player = GetPlayer();
			SingleSceneBehaviour<FriendsPanel>.instance.ScrollTo( player.id, OnScrollComplete );
		}
		
		protected override bool needToFinishOnSceneUnload { get { return true; } }
		
		protected override void clear()
		{
			// The panel's pending scroll callback is dropped before the base cleanup.
			SingleSceneBehaviour<FriendsPanel>.instance.ClearScrollCallback();
			base.clear();
		}
		
		/// <summary>
		/// Subclasses override this to pick a different player. By default it picks the friend
		/// chosen for help.
		/// </summary>
		protected virtual Player GetPlayer()
		{
			return Singleton<Inbox>.instance.friendsHelp.FindFriendForHelp();
		}

		private void OnScrollComplete()
		{
			finish( true );
		}
	}
}
