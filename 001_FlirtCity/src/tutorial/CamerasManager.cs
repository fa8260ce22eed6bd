using System.Collections.Generic;
using UnityEngine;

namespace tutorial
{
	/// <summary>
	/// While the tutorial runs only its own UI camera takes input; on a widget step the cameras
	/// that draw the step's widgets take input too. The cameras' own settings come back at the end.
	/// </summary>
	public class CamerasManager
	{
		private UICamera m_TutorialCamera;
		private Dictionary<UICamera, bool> m_SavedStates = new Dictionary<UICamera, bool>();
		private List<UICamera> m_WidgetCameras = new List<UICamera>();

		public CamerasManager(UICamera tutorialCamera)
		{
			m_TutorialCamera = tutorialCamera;
		}

		public void OnTutorialStart()
		{
			UpdateCamerasList();
		}

		/// <summary>
		/// Takes in the cameras of a newly loaded scene; those already known keep their saved
		/// state.
		/// </summary>
		public void UpdateCamerasList()
		{
			foreach (UICamera cam in Object.FindObjectsOfType<UICamera>())
			{
				if (cam == m_TutorialCamera || m_SavedStates.ContainsKey(cam))
				{
					continue;
				}
				m_SavedStates.Add(cam, cam.enabled);
				cam.enabled = m_WidgetCameras.Contains(cam);
			}
		}

		public void StartWidgetStep(IEnumerable<GameObject> widgets)
		{
			foreach (GameObject widget in widgets)
			{
				if (widget == null)
				{
					continue;
				}
				UICamera cam = UICamera.FindCameraForLayer(widget.layer);
				if (cam != null && cam != m_TutorialCamera && !m_WidgetCameras.Contains(cam))
				{
					m_WidgetCameras.Add(cam);
					cam.enabled = true;
				}
			}
		}

		public void FinishWidgetStep()
		{
			foreach (UICamera cam in m_WidgetCameras)
			{
				if (cam != null)
				{
					cam.enabled = false;
				}
			}
			m_WidgetCameras.Clear();
		}

		public void OnTutorialComplete()
		{
			foreach (KeyValuePair<UICamera, bool> pair in m_SavedStates)
			{
				if (pair.Key != null)
				{
					pair.Key.enabled = pair.Value;
				}
			}
			m_SavedStates.Clear();
			m_WidgetCameras.Clear();
		}
	}
}
