/*
 * Sizes a blackout once to cover the screen plus 80 on each dimension, converted to UI units
 * through a parent scalable UI root if there is one, then removes this component.
 */
using UnityEngine;

public class WindowBlackout : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		float hgt = Screen.width + 80;
		float wdt = Screen.height + 80;
		NGUIUtilScalableUIRoot parUiRoot = GameObjectUtils.FindComponentInParents<NGUIUtilScalableUIRoot>(transform);
		if(parUiRoot != null){
			float koef=(float)parUiRoot.manualHeight/Screen.height;
			koef*=parUiRoot.ratioCoef;
			hgt = Mathf.RoundToInt(koef * hgt);
			wdt = Mathf.RoundToInt(koef * wdt);
		}
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null) {
			transform.localScale = new Vector3(hgt, wdt, transform.localScale.z);			
		} else {
			widget.width = (int)hgt;			
			widget.height = (int)wdt;
		}
		Destroy(this);
	}
}
