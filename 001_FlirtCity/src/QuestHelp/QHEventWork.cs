/*
 * Targets the start button of the office's event job slot.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHEventWork : QHCustomWidgetTap
	{
		public QHEventWork()
		{
		}
		
		public override GameObject GetWidget()
		{
			OfficeSceneLogic officeSceneLogic = GameObjectUtils.GetObjectWithTag<OfficeSceneLogic>( "GameController" );
			JobSlot slot = officeSceneLogic.GetEventWork();
			return slot.startWorkButton.gameObject;
		}
		
		public override bool CanStart()
		{
			// The step may start only while the office has no active work.
			return !Singleton<Office>.instance.hasActiveWork;
		}
	}
}
