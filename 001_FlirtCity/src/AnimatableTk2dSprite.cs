/*
 * Exposes color and scale as plain fields so an animation can drive them, and copies them each
 * frame onto a tk2d sprite or text mesh on the same object, in edit mode too. Awake seeds the
 * fields from the component; when both components exist, the text mesh values win because they are
 * read last.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatableTk2dSprite : MonoBehaviour 
{
	tk2dBaseSprite sprite;
	tk2dTextMesh   textMesh;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	private void Awake()
	{
		sprite = GetComponent<tk2dBaseSprite>();
		textMesh = GetComponent<tk2dTextMesh> ();

		if(sprite != null){
			scale = sprite.scale;
			color = sprite.color;
		}
		if(textMesh != null){
			scale = textMesh.scale;
			color = textMesh.color;
		}
	}
	
	void Update()
	{
		if(sprite != null)
		{
			if(sprite.color != color || sprite.scale != scale)
			{
				sprite.color = color;
				sprite.scale = scale;
			}
		}
		if (textMesh != null)
		{
			if (textMesh.color != color || textMesh.scale != scale)
			{
				if (textMesh.color != color) textMesh.color = color;
				if (textMesh.scale != scale) textMesh.scale = scale;
				// A text mesh shows its new color or scale only after Commit, so Commit is called
				// once when either value changed and skipped when neither did.
				textMesh.Commit();
			}
		}
	}
}
