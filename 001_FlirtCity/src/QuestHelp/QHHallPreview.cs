/*
 * Targets the hall room's preview object from the house scene's rooms controller. This step can
 * always start.
 */
using UnityEngine;

namespace QuestHelp
{
	internal class QHHallPreview : QHCustomWidgetTap
	{
		public QHHallPreview()
		{
		}
		
		public override GameObject GetWidget()
		{
			return GameObjectUtils.GetObjectWithTag<HouseSceneLogic>( "GameController" ).roomsController
				.GetRoomPairByType( PlayerRoom.E_RoomTypes.Hall ).preview.gameObject;
		}
		
		public override bool CanStart()
		{
			return true;
		}
	}
}
