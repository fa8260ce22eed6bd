/*
 * Targets the drag-camera object of the shop door at the JSON "index", which is read once at
 * construction. This step can always start.
 */
using SimpleJSON;
using UnityEngine;


namespace QuestHelp
{
	public class QHShopDoor : QHCustomWidgetTap
	{
		private int _index;
		
		public QHShopDoor(JSONNode a_json)
		{
			_index = a_json["index"].AsInt;
		}
		
		public override GameObject GetWidget()
		{
			ChooseShopSceneLogic logic = GameObjectUtils.GetObjectWithTag<ChooseShopSceneLogic>("GameController");
			
			return logic.Doors[_index].dragCameraObj.gameObject;
		}
		
		public override bool CanStart()
		{
			return true;
		}
	}
}
