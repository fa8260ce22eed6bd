/*
 * Targets the kitchen room's preview object from the house scene's rooms controller. This step can
 * always start.
 */
using UnityEngine;

namespace QuestHelp
{
	internal class QHKitchenPreview : QHCustomWidgetTap
	{
		public QHKitchenPreview()
		{
		}
		
		public override GameObject GetWidget()
		{
			return GameObjectUtils.GetObjectWithTag<HouseSceneLogic>( "GameController" ).roomsController
				.GetRoomPairByType( PlayerRoom.E_RoomTypes.Kitchen ).preview.gameObject;
		}
		
		public override bool CanStart()
		{
			return true;
		}
	}
}
