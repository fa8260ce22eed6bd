/*
 * Keeps the camera's x inside limits derived from two border transforms and shifts the listed
 * background objects horizontally, in proportion to the camera position, to give a parallax
 * effect. Start records each object's first local position and computes the limits once, copying
 * them to the linked cameras. LateUpdate then clamps the camera and moves the objects on every
 * frame.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MovingCamera : MonoBehaviour {
	
	
	public Transform 		leftBorder;
	public Transform	 	rightBorder;
	public Transform[]		panningObjects;
	public float			panningCoef;
	public MovingCamera[]   linkedCameras;
	
	protected Transform     _trans;
	
	private Vector3[]       _basicPositions;
	public float[]		    borderPositions = new float[2];
	
	private void Start () {	

		_trans = transform;
		_basicPositions = new Vector3[panningObjects.Length];
		for (int i = 0; i < panningObjects.Length; i++) {
			if (panningObjects[i] != null) {
				_basicPositions[i] = panningObjects[i].localPosition;
			}	
		}
		
		CalcBorders();
	}
	
	public bool BorderValue(ref float a_value) {

		if (a_value < borderPositions[0]) {

			a_value = borderPositions[0];
			return true;			
		}
		
		if (a_value > borderPositions[1]) {

			a_value = borderPositions[1];
			return true;			
		}
		
		return false;
	}
		
	public virtual void LateUpdate() {		

		MovePanningObjects(panningObjects, panningCoef);
	}
	
	private void CalcBorders() {
		
		if (leftBorder == null || rightBorder == null) 
			return;

		Camera cam = GetComponent<Camera>();

		Vector3 camPos = _trans.position;

		Vector3 viewPoint0 = Vector3.zero;
		Vector3 viewPoint1 = Vector3.right;
				
		viewPoint0.z = leftBorder.position.z - camPos.z;
		viewPoint1.z = rightBorder.position.z - camPos.z;

		// At the border's depth, the left edge of the viewport lies actualDelta to the left of the
		// camera, so the camera may go no further left than leftBorder.x + actualDelta. For
		// example, a border at -10 and a half-width of 4 give a minimum of -6.
		Vector3 p = cam.ViewportToWorldPoint(viewPoint0);
		
		float actualDelta = camPos.x - p.x;
		
		borderPositions[0] = leftBorder.position.x + actualDelta;

		p = cam.ViewportToWorldPoint(viewPoint1);
		
		actualDelta = camPos.x - p.x;
		
		borderPositions[1] = rightBorder.position.x + actualDelta;

		foreach (MovingCamera mc in linkedCameras) {
			mc.borderPositions[0] = borderPositions[0];
			mc.borderPositions[1] = borderPositions[1];
		}
	}
	
	protected void MovePanningObjects(Transform[] _panningObjects, float _panningCoef) {
		
		Vector3 v = _trans.localPosition;

		if (BorderValue(ref v.x)) {

			_trans.localPosition = v;
		}

		for (int i = 0; i < _panningObjects.Length; i++) {
		
			if (_panningObjects[i] == null) 
				continue;
			
			Vector3	v1 = _panningObjects[i].localPosition;
			
			// Moves each object from its starting x toward the camera x by the fraction z*coef.
			// For example, a start of 2, z of 0.5, coef of 0.2 and camera at 6 give 2 - (-4*0.1) =
			// 2.4.
			float x1 = _basicPositions[i].x - ((_basicPositions[i].x - v.x) * (_basicPositions[i].z * _panningCoef));

			if (Mathf.Approximately(x1, v1.x)) {

				continue;
			}

			v1.x = x1;

			_panningObjects[i].localPosition = v1;
		}
	}
}
