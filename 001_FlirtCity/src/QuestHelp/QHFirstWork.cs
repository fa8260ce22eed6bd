/*
 * Targets the start button of the office's first job slot.
 */
using UnityEngine;

namespace QuestHelp
{
	public class QHFirstWork : QHCustomWidgetTap
	{
		public QHFirstWork()
		{
		}
		
		public override GameObject GetWidget()
		{
			OfficeSceneLogic officeSceneLogic = GameObjectUtils.GetObjectWithTag<OfficeSceneLogic>( "GameController" );
			JobSlot slot = officeSceneLogic.GetFirstWork();
			return slot.startWorkButton.gameObject;
		}
		
		public override bool CanStart()
		{
			// The step may start only while the office has no active work.
			return !Singleton<Office>.instance.hasActiveWork;
		}
	}
}
