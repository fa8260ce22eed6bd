/*
 * Scrolls the storage window to a buff item and finishes true when the scroll completes. The
 * constructor reads BUFF_TYPE under custom_data and trims it. It then looks up that id list in the
 * shared quest parameters and keeps the first id the user has in storage.
 */
using System;

using SimpleJSON;
using System.Collections.Generic;

namespace QuestHelp
{
	internal class QHScrollToStorageBuff : QHCommand
	{
		private const string BUFF_TYPE = "BUFF_TYPE";
		const string CUSTOM_DATA = "custom_data";
		private IDictionary<string, int[]> parameters;
		private int buffId;
		char[] mTrimChars = new char[] {'"', '\\'};
		
		public QHScrollToStorageBuff( JSONNode json, Action<bool> onFinish )
			: base( json, onFinish )
		{
			parameters = QHManager.sQuestParams;
			// The id is fixed at construction, so storage changes made before Start are not seen.
			buffId = CheckStorage( parameters[TrimJson( json[CUSTOM_DATA][BUFF_TYPE].ToString() )] );
		}
		
		public override void Start()
		{
			base.Start();
			winSystem.StorageWindow.instance.ScrollToItem( buffId,  OnScrollComplete );
		}
		
		protected override bool needToFinishOnSceneUnload { get { return true; } }
		
		protected virtual Player GetPlayer()
		{
			return Singleton<Inbox>.instance.friendsHelp.FindFriendForHelp();
		}

		private void OnScrollComplete()
		{
			finish( true );
		}
		
		/// <summary>
		/// Returns the first stored id, or -1 when none is stored. For example, ids {5, 8} with
		/// only 8 in storage give 8.
		/// </summary>
		private int CheckStorage(int[] ids)
		{
			for (int i = 0; i < ids.Length; i++) 
			{
				if(Singleton<User>.instance.IsInStorage(ids[i]))
				{
					return ids[i];
				}
			}
			
			return -1;
		}
		
		private string TrimJson( string json )
		{
			return json.Trim( mTrimChars );
		}
	}
}
