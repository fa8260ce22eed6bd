/*
 * Lets the guide camera borrow the view of the UI camera that renders a target widget, then
 * restore its own settings. Awake records position, clip planes, orthographic size and viewport
 * rect. TuneTo copies these values from the source camera, and Revert writes the recorded values
 * back.
 */
using UnityEngine;

namespace guidance {

	/// <summary>
	/// Stores camera state on Awake. Can Tune To
	/// </summary>
	[RequireComponent( typeof( UICamera ) )]
	public class GuideCamera : MonoBehaviour {

		private UICamera m_UICamera;
		private Camera m_Camera;
		/// <summary>
		/// Taken once in Awake, so Revert always returns to the starting state, not to the one
		/// before the latest TuneTo.
		/// </summary>
		private CameraData m_SavedData;

		public UICamera uiCamera { get { return m_UICamera; } }

		private void Awake() {
			m_UICamera = GetComponent<UICamera>();
			m_Camera = GetComponent<Camera>();
			m_SavedData = new CameraData( m_Camera );
		}

		public void TuneTo( GameObject widget, string customCamera ) {

			UICamera camToCopy = null;

			if( string.IsNullOrEmpty( customCamera  ) ) {

				// With no custom camera, the nearest UICamera above the widget is used if it is on
				// the widget's layer; otherwise it uses the UICamera found for that layer.
				camToCopy = GameObjectUtils.FindComponentInParents<UICamera>( widget.transform );

				if( camToCopy == null  ||  camToCopy.gameObject.layer != widget.layer ) {
					camToCopy = UICamera.FindCameraForLayer( widget.layer );
				}
			}
			else {

				// customCamera is a name or path for GameObject.Find; that object must exist, be
				// active and carry a UICamera.
				GameObject go = GameObject.Find( customCamera );
				camToCopy = go.GetComponent<UICamera>();
			}

			CameraData data = new CameraData( camToCopy.GetComponent<Camera>() );
			// Without force the clip planes only widen: own near 0.3 and far 100, tuned to a
			// source with near 1 and far 200, gives near 0.3 and far 200. Position, size and rect
			// are copied as they are.
			data.SetTo( m_Camera, false );
		}

		public void Revert() {
			// Forced, so the saved clip planes come back even when they are narrower than the
			// tuned ones.
			m_SavedData.SetTo( m_Camera, true );
		}

		/// <summary>
		/// Passed to GuideArrow as its scale once TuneTo has set it from the source camera.
		/// </summary>
		public float viewScale { get { return m_Camera.orthographicSize; } }

		private class CameraData {

			private Vector3 position;
			private float farClipPlane;
			private float nearClipPlane;
			private float orthographicSize;
			private Rect rect;

			public	CameraData( Camera cam ) {
				position = cam.transform.position;
				farClipPlane = cam.farClipPlane;
				nearClipPlane = cam.nearClipPlane;
				orthographicSize = cam.orthographicSize;
				rect = cam.rect;
			}

			public void SetTo( Camera cam, bool force ) {
				if( force  ||  farClipPlane > cam.farClipPlane ) {
					cam.farClipPlane = farClipPlane;
				}

				if( force  ||  nearClipPlane < cam.nearClipPlane ) {
					cam.nearClipPlane = nearClipPlane;
				}

				cam.transform.position = position;
				cam.orthographicSize = orthographicSize;
				cam.rect = rect;
			}
		}
	}
}
