/*
 * Carries the room type and room data for the room unlock window. isSingle returns true and
 * isUrgent returns false.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace winSystem
{
	public class RoomUnlockWindowInfo : BaseWindowInfo 
	{
		public PlayerRoom.E_RoomTypes type;
		public PlayerHouse.RoomInfo_t roomInfo;

		public RoomUnlockWindowInfo(PlayerRoom.E_RoomTypes type, PlayerHouse.RoomInfo_t roomInfo)
		{
			this.type = type;
			this.roomInfo = roomInfo;
		}
		
		public override BaseWindow.EType windowType 
		{
			get { return BaseWindow.EType.RoomUnlockWindow; }
		}
		
		protected override bool isSingle 
		{
			get { return true; }
		}
		
		public override bool isUrgent
		{
			get { return false; }
		}
	}
}
