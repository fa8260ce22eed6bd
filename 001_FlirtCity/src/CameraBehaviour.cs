/*
 * Recomputes the orthographic size each frame, even in the editor, as
 * min(w,h)/manualHeight*manualWidth/max(w,h); 1920x1080 with 800x480 gives 0.9375.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraBehaviour : MonoBehaviour {
	
	public int manualWidth = 800;
	
	public int manualHeight = 480;
	
	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = 120;
		GetComponent<Camera>().orthographicSize=Mathf.Min((float)Screen.width,(float)Screen.height)/manualHeight*manualWidth/Mathf.Max((float)Screen.width,(float)Screen.height);
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<Camera>().orthographicSize=Mathf.Min((float)Screen.width,(float)Screen.height)/manualHeight*manualWidth/Mathf.Max((float)Screen.width,(float)Screen.height);
	}
}
