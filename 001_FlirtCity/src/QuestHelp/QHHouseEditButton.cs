/*
 * Targets the house scene's edit button, found through the object tagged GameController. This step
 * can always start.
 */
using UnityEngine;

namespace QuestHelp
{
	internal class QHHouseEditButton : QHCustomWidgetTap
	{
		public QHHouseEditButton()
		{
		}
		
		public override GameObject GetWidget()
		{
			return GameObjectUtils.GetObjectWithTag<HouseSceneLogic>( "GameController" ).hsEditButton.gameObject;
		}
		
		public override bool CanStart()
		{
			return true;
		}
	}
}
