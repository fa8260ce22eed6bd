using System;
using SimpleJSON;
using guidance;
using UnityEngine;

namespace QuestHelp
{
	/// <summary>
	/// Scrolls the camera to the last opened shop door instead of a name given in JSON.
	/// </summary>
	public class QHScrollToLastShop : QHScrollToCameraObject
	{
		public QHScrollToLastShop( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}

		public override bool PreStart()
		{
			if ( !base.PreStart() )
				return false;

			// Passes false to get the door object itself rather than its collider object, whose
			// name the camera scroll looks up.
			GameObject lastOpenedShop = QHLastShop.GetLastOpenedShop( false );
			( _baseCommand as ScrollToCameraObject ).SetObjectName( lastOpenedShop.name );
			return true;
		}
	}
}
