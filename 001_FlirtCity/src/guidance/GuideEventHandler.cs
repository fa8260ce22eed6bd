/*
 * Forwards UICamera events to replaceable delegate fields while activated. Clear detaches from
 * UICamera and drops all three handlers, so Activate must be called again to resume.
 */
using UnityEngine;

namespace guidance
{
	//routes UI click, press and drag events to the guide's handlers
	public class GuideEventHandler : SingleSceneBehaviour<GuideEventHandler>
	{

		public System.Action ClickHandler;
		public System.Action DragHandler;
		public System.Action<bool> PressHandler;

		public void Activate()
		{
			UICamera.onClick += OnClickEvent;
			UICamera.onPress += OnPressEvent;
			UICamera.onDrag += OnDragEvent;
		}

		public void Clear()
		{
			UICamera.onClick -= OnClickEvent;
			UICamera.onPress -= OnPressEvent;
			UICamera.onDrag -= OnDragEvent;

			ClickHandler = null;
			DragHandler = null;
			PressHandler = null;
		}

		private void OnClickEvent(GameObject go)
		{
			SaveCalls.Call(ClickHandler);
		}

		private void OnPressEvent(GameObject go, bool pressed)
		{
			SaveCalls.Call(PressHandler, pressed);
		}

		private void OnDragEvent(GameObject go, Vector2 delta)
		{
			SaveCalls.Call(DragHandler);
		}
	}
}
