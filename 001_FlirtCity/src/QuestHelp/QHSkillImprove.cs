/*
 * Targets the button of the training room's active slot. The step may start only when that slot's
 * training can proceed, and each call looks up the slot again.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHSkillImprove : QHCustomWidgetTap
	{
		public QHSkillImprove()
		{
		}
		
		public override GameObject GetWidget()
		{
			return getActiveSlot().button.gameObject;
		}
		
		public override bool CanStart()
		{
			return getActiveSlot().training.CanTrain();
		}
		
		private TrainingActiveSlot getActiveSlot()
		{
			TrainingTabsRoomLogic logic = GameObjectUtils.GetObjectWithTag<TrainingTabsRoomLogic>( "GameController" );
			return logic.activeTrainingSlot;
		}
	}
}
