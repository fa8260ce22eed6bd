using SimpleJSON;
using UnityEngine;
using guidance;

namespace QuestHelp
{
	/// <summary>
	/// View data of a quest help step: the widget to tap with its arrow and an optional camera.
	/// </summary>
	public class QHViewData : GuideViewData
	{
		public void AddTapWidget(GameObject widget, GuideArrow.Data arrow)
		{
			AddWidget(widget, arrow);
		}

		public void SetCustomCamera(JSONNode json)
		{
			customCamera = json.Value;
		}
	}
}
