/*
 * On Awake, scales this transform's x and y by the root's ratio coefficient once, then removes
 * itself so the scale is never reapplied.
 */
using UnityEngine;

public class FixBackScale : MonoBehaviour {

	void Awake() {
		Transform rootBackground = transform;
		NGUIUtilScalableUIRoot	mScale = rootBackground.root.GetComponent<NGUIUtilScalableUIRoot>();
		
		float	resxCoef	= mScale.ratioCoef;

		Vector3	curScale = rootBackground.localScale;
		
		curScale.x *= resxCoef; 
		curScale.y *= resxCoef;
		
		rootBackground.localScale = curScale;
		
		Destroy(this);
	}
}
