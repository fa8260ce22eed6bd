/*
 * Targets the collider of the hall room's wall slot, reached through the house scene's rooms
 * controller. The collider's game object is the widget, and the start is never blocked.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHHallWallpapers : QHCustomWidgetTap
	{
		public QHHallWallpapers()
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
				.GetRoomSlot( PlayerRoom.E_RoomSlots.WallHall ).GetCollider();
		}
	}
}
