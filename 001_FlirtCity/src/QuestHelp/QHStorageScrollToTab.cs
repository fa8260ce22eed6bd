/*
 * Scrolls the storage window to the tab at JSON "index". It finishes true right after making the
 * call, without waiting on any scroll event.
 */
using System;
using SimpleJSON;

namespace QuestHelp
{
	public class QHStorageScrollToTab : QHCommand
	{
		private int _tabIndex;
		
		public QHStorageScrollToTab( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		public override void Start()
		{
			base.Start();
			winSystem.StorageWindow.instance.ScrollToTab( _tabIndex );
			finish( true );
		}
		
		protected override void parseJson( JSONNode a_json )
		{
			base.parseJson( a_json );
			_tabIndex = a_json["index"].AsInt;
		}
		
		protected override bool needToFinishOnSceneUnload { get { return true; } }
	}
}
