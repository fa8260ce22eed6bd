/*
 * Targets the door of the most recently opened shop in the shop-choice scene.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHLastShop : QHCustomWidgetTap
	{
		public QHLastShop()
		{
		}
		
		/// <summary>
		/// This method is static so other steps can reach the same door. Passing true asks the
		/// scene logic for the door's collider object.
		/// </summary>
		public static GameObject GetLastOpenedShop( bool a_needColliderObject )
		{
			ChooseShopSceneLogic logic = GameObjectUtils.GetObjectWithTag<ChooseShopSceneLogic>( "GameController" );
			return logic.GetLastOpenedDoor( a_needColliderObject );
		}
		
		public override GameObject GetWidget()
		{
			return GetLastOpenedShop( true );
		}
		
		public override bool CanStart()
		{
			return true;
		}
	}
}
