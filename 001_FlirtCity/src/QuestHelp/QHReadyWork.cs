/*
 * Targets the take-money button of the active office job slot. The step may start only once the
 * office reports the work as ready.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHReadyWork : QHCustomWidgetTap
	{
		public QHReadyWork()
		{
		}
		
		public override GameObject GetWidget()
		{
			OfficeSceneLogic officeSceneLogic = GameObjectUtils.GetObjectWithTag<OfficeSceneLogic>( "GameController" );
			JobSlot slot = officeSceneLogic.GetActiveWorkSlot();
			return slot.takeMoneyButton;
		}
		
		public override bool CanStart()
		{
			return Singleton<Office>.instance.workIsReady;
		}
	}
}
