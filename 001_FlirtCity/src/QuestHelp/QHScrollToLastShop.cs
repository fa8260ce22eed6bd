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

			// Passes true to get the door's collider object rather than the door object itself,
			// since the camera scroll looks up the collider object's name.
			GameObject lastOpenedShop = QHLastShop.GetLastOpenedShop( true );
			( _baseCommand as ScrollToCameraObject ).SetObjectName( lastOpenedShop.name );
			return true;
		}
	}
}
