/*
 * Targets the collider of the hall room's floor slot in the house scene. The collider's game
 * object is what gets tapped, and the start is never blocked.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHHallFloor : QHCustomWidgetTap
	{
		public QHHallFloor()
		{
		}
		
		public override GameObject GetWidget()
		{
			return GetSlot().gameObject;
		}
		
		public override bool CanStart()
		{
			return true;
		}
		
		private Collider GetSlot()
		{
			return GameObjectUtils.GetObjectWithTag<HouseSceneLogic>( "GameController" ).roomsController
				.GetRoomPairByType( PlayerRoom.E_RoomTypes.Hall ).room
				.GetRoomSlot( PlayerRoom.E_RoomSlots.FloorHall ).GetCollider();
		}
	}
}
