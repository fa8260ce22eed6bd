/*
 * Base for custom tap targets: a widget lookup paired with a start check.
 */
using UnityEngine;

namespace QuestHelp
{
	public abstract class QHCustomWidgetTap
	{
		public abstract GameObject GetWidget();
		
		public abstract bool CanStart();
	}
}
