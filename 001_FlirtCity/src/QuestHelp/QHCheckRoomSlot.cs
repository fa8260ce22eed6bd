/*
 * Branching quest-help step that names a room and a slot in its JSON and picks case 0 when that
 * slot in the house scene already holds an item, 1 when it is empty.
 */
namespace QuestHelp {

	using SimpleJSON;

	public class QHCheckRoomSlot : QHSwitchCommand {

		private const string ROOM_ENUM = "ROOM_ENUM";
		private const string SLOT_ENUM = "SLOT_ENUM";

		private PlayerRoom.E_RoomTypes mRoom;
		private PlayerRoom.E_RoomSlots mSlot;

		private char[] mTrimChars = new char[2] { '"', '\\' };

		public QHCheckRoomSlot( JSONNode json, System.Action<bool> onFinish )
			: base( json, onFinish ) {
			// ToString on a SimpleJSON string node gives quoted, escaped text, so quotes and
			// backslashes are trimmed from both ends before Enum.Parse; an unknown name makes the
			// constructor throw.
			mRoom = (PlayerRoom.E_RoomTypes)System.Enum.Parse( typeof(PlayerRoom.E_RoomTypes), TrimJson(json[ROOM_ENUM].ToString()) );
			mSlot = (PlayerRoom.E_RoomSlots)System.Enum.Parse( typeof(PlayerRoom.E_RoomSlots), TrimJson(json[SLOT_ENUM].ToString()) );
		}

		protected override int GetSwitchCase() {
			return (GetSlot().itemIsSet ? 0 : 1);
		}

		private House.RoomSlot GetSlot() {
			// Resolved afresh on every GetSwitchCase call through the HouseSceneLogic tagged
			// GameController.
			return GameObjectUtils.GetObjectWithTag<HouseSceneLogic>( "GameController" )
				.roomsController.GetRoomPairByType( mRoom ).room.GetRoomSlot( mSlot );
		}

		private string TrimJson(string json) 
		{
			return json.Trim(mTrimChars);
		}
	}
}
