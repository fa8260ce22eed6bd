/*
 * Targets the door button of a show type that is parsed by name from JSON. The step starts only
 * for a parsed type whose door is open.
 */
using SimpleJSON;
using UnityEngine;

namespace QuestHelp
{
	public class QHShowDoor : QHCustomWidgetTap
	{	
		ShowTypeSelectSceneLogic.EShowType _showType;
		
		public QHShowDoor(JSONNode a_json)
		{
			string showName = a_json["name"].Value;
			bool parsed = StringUtils.TryParseEnum( showName, out _showType );
			// On a failed parse the error is logged; CanStart then rejects the undefined type.
			if ( !parsed )
				Debug.LogError( "[QHShowDoor] can't parse show type: " + showName );
		}

		public override GameObject GetWidget()
		{
			ShowTypeSelectSceneLogic logic = GameObjectUtils.GetObjectWithTag<ShowTypeSelectSceneLogic>( "GameController" );
			return logic.GetDoor( _showType ).doorButton;
		}
		
		public override bool CanStart()
		{
			// This check runs first, so an undefined type never reaches IsDoorOpened.
			if ( _showType == ShowTypeSelectSceneLogic.EShowType.undefined )
				return false;
			return ShowTypeSelectSceneLogic.IsDoorOpened( _showType );
		}
	}
}
