/*
 * Gives the icon scale for a room slot: 2 for hall decor, 1.5 for hall posters, 1 otherwise.
 */
using UnityEngine;

namespace House.Shop
{
	public static class	HSSlotIconScale
	{
		private const float DEF_SCALE = 1;

		public static float GetScale(PlayerRoom.E_RoomSlots slotType)
		{
			switch (slotType)
			{
			case PlayerRoom.E_RoomSlots.HallDecor:
				return 2;
			case PlayerRoom.E_RoomSlots.HallPoster:
				return 1.5f;
			default:
				return DEF_SCALE;
			}
		}
	}
}
