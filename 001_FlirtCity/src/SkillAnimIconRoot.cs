/*
 * Holds the skill icon, its copy and particles for SkillAnim, and relays the ends of the intro and
 * outro animations as events. Without an Animator, PlayStartAnim reports the intro end at once.
 */
using UnityEngine;

public class SkillAnimIconRoot : MonoBehaviour {

	public Animator animator;
	public UISprite Icon;

	public UISprite Icon2;
	public ParticleSystem particles;

	public event System.Action OnStartAnimEnd;
	public event System.Action OnEndAnimEnd;

	public void SetIcon(string name)
	{
		Icon.spriteName = name;
		Icon.MakePixelPerfect();

		Icon2.spriteName = name;
		Icon2.MakePixelPerfect();
	}
	
	public void SetParticlesMat(Material material)
	{
		particles.GetComponent<Renderer>().material = material;
	}

	public void PlayStartAnim() {
		if ( animator != null ) {
			animator.SetTrigger("PlayStartAnim");
		} else {
			StartAnimEnd();
		}
	}

	public void StartAnimEnd() {
		SaveCalls.Call(OnStartAnimEnd);
	}

	public void EndAnimEnd()
	{
		OnEndAnimEnd.Invoke();
	}
}
