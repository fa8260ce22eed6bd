/*
 * Sets z scale from the root's manual height, then disables both root components and destroys
 * itself, freezing the scale.
 */
using UnityEngine;

[RequireComponent(typeof(NGUIUtilScalableUIRoot))]
	
[RequireComponent(typeof(UIRoot))]
public class FixZScale : MonoBehaviour
{
	void LateUpdate()
	{
		UIRoot root = GetComponent<UIRoot>();
		NGUIUtilScalableUIRoot mScale = GetComponent<NGUIUtilScalableUIRoot>();

		Vector3 curLocalScale = transform.localScale;
		// For example, a manualHeight of 640 gives a z scale of 0.003125.
		curLocalScale.z = 2f/mScale.manualHeight;
		transform.localScale = curLocalScale;
		
		root.enabled = false;
		mScale.enabled = false;
		
		Destroy(this);
	}
}
