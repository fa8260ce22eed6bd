/*
 * Targets the collider of any room slot. The room type and the slot come from JSON strings that
 * name enum values.
 */
using UnityEngine;
using SimpleJSON;
using System;

namespace QuestHelp
{
	internal class QHRoomSlot : QHCustomWidgetTap
	{
		private const string ROOM_ENUM = "ROOM_ENUM";
		private const string SLOT_ENUM = "SLOT_ENUM";
		/// <summary>
		/// Characters stripped from both ends of a node's serialized text, which can carry quotes
		/// and escapes.
		/// </summary>
		char[] mTrimChars = new char[] {'"', '\\'};
		private PlayerRoom.E_RoomTypes mRoom;
		private PlayerRoom.E_RoomSlots mSlot;
		
		public QHRoomSlot(JSONNode json)
		{
			// The trimmed text must exactly match an enum name. If it does not, Enum.Parse throws
			// and construction fails.
			mRoom = (PlayerRoom.E_RoomTypes)Enum.Parse(typeof(PlayerRoom.E_RoomTypes), TrimJson(json[ROOM_ENUM].ToString()) );
			mSlot = (PlayerRoom.E_RoomSlots)Enum.Parse(typeof(PlayerRoom.E_RoomSlots), TrimJson(json[SLOT_ENUM].ToString()) );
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
				.GetRoomPairByType( mRoom ).room
				.GetRoomSlot( mSlot ).GetCollider();
		}
		
		private string TrimJson( string json )
		{
			return json.Trim( mTrimChars );
		}
	}
}
