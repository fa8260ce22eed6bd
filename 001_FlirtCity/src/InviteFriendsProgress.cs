/*
 * Drives a shader progress bar. init places the meshes' render queues above the back panel and
 * caches the body material, which Update writes to, so init must run before the first Update.
 * SetProgress only sets a target.
 */
using Social;
using UnityEngine;
using FlirtCity.Appearance;

public class InviteFriendsProgress : MonoBehaviour
{
	public UIPanel	backPanel;
	public MeshRenderer[]	meshes;
	public MeshRenderer	progressBodyMesh;
	private Material	material;
	public float updateProgressStep = 0.1f;
	private float progress = 0.5f;
	private float targetProgress = 0.5f;
	
	public void init()
	{
		for (int i = 0; i < meshes.Length; i++)
		{
			meshes[i].GetComponent<Renderer>().material.renderQueue = backPanel.startingRenderQueue + 10 + i;
		}
		material = progressBodyMesh.material;
	}
	
	public void SetProgress( float value )
	{
		targetProgress = value;
	}

	private void Update()
	{
		// Eases toward the target each frame: with step 0.1, going from 0.5 toward 1.0, progress
		// becomes 0.55 and then 0.595.
		progress += ( targetProgress - progress ) * updateProgressStep;
		material.SetFloat( "_Progress", progress );
	}
}
