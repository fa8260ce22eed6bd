/*
 * Targets the house UI controller's friend panel button, found on the object tagged
 * GameController. This step can always start.
 */
using UnityEngine;

namespace QuestHelp
{
	internal class QHHouseFriendButton : QHCustomWidgetTap
	{
		public QHHouseFriendButton()
		{
		}
		
		public override GameObject GetWidget()
		{
			return GameObjectUtils.GetObjectWithTag<HouseUIController>( "GameController" ).friendPanelButton;
		}
		
		public override bool CanStart()
		{
			return true;
		}
	}
}
