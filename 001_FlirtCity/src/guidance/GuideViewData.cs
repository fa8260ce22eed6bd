using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace guidance
{
	/// <summary>
	/// What the guide view shows for one step: the widgets to point at (with their arrows), the
	/// camera to copy, and whether the step waits for a scene load.
	/// </summary>
	public class GuideViewData
	{
		private List<GameObject> m_Widgets = new List<GameObject>();
		private List<GuideArrow.Data> m_ArrowData = new List<GuideArrow.Data>();

		public bool levelLoading;
		public string customCamera;

		public bool isWidgetStep
		{
			get { return m_Widgets.Count > 0; }
		}

		public IEnumerable<GameObject> allWidgets
		{
			get { return m_Widgets; }
		}

		public IEnumerable<GuideArrow.Data> allArrowData
		{
			get { return m_ArrowData; }
		}

		/// <summary>
		/// An arrow, when given, is pointed at the widget's box collider; a widget without one gets
		/// no arrow. A missing widget is not added.
		/// </summary>
		public void AddWidget(GameObject widget, GuideArrow.Data arrow)
		{
			if (widget == null)
			{
				return;
			}
			m_Widgets.Add(widget);
			BoxCollider box = widget.GetComponent<BoxCollider>();
			if (arrow != null && box != null)
			{
				arrow.SetWidget(box);
				m_ArrowData.Add(arrow);
			}
		}

		public virtual void AddWidgetDataFrom(GuideViewData otherData)
		{
			m_Widgets.AddRange(otherData.m_Widgets);
			m_ArrowData.AddRange(otherData.m_ArrowData);
			levelLoading |= otherData.levelLoading;
			if (string.IsNullOrEmpty(customCamera))
			{
				customCamera = otherData.customCamera;
			}
		}

		/// <summary>
		/// "widget", else the name for the user's sex ("widget_m" / "widget_f"), else "widget_hd" or
		/// "widget_sd".
		/// </summary>
		public static string GetWidgetName(JSONNode json)
		{
			if (JsonUtils.HasKey(json, GuideJSON.KEY_WIDGET))
			{
				return json[GuideJSON.KEY_WIDGET].Value;
			}
			string sexKey = Singleton<User>.instance.playerData.sex ? GuideJSON.KEY_WIDGET_M : GuideJSON.KEY_WIDGET_F;
			if (JsonUtils.HasKey(json, sexKey))
			{
				return json[sexKey].Value;
			}
			if (JsonUtils.HasKey(json, GuideJSON.KEY_WIDGET_HD))
			{
				return json[GuideJSON.KEY_WIDGET_HD].Value;
			}
			return json[GuideJSON.KEY_WIDGET_SD].Value;
		}

		/// <summary>
		/// The "arrow" object of a step, or null when the step has none.
		/// </summary>
		public static GuideArrow.Data TryGetArrowData(JSONNode json)
		{
			if (!JsonUtils.HasKey(json, GuideJSON.KEY_ARROW))
			{
				return null;
			}
			GuideArrow.Data data = new GuideArrow.Data();
			data.Parse(json[GuideJSON.KEY_ARROW]);
			return data;
		}
	}
}
