/*
 * Plays a skill icon flying along a path, then reports completion once. StartAnim activates the
 * object, sets the icon, particle material and path, and starts the icon root's intro. The root's
 * OnStartAnimEnd launches an iTween move along the path, and its OnEndAnimEnd clears one frame
 * later. Whether an animation is running is the object's own active state, so clearing also
 * deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SkillAnim : MonoBehaviour {
	
	private const float ANIM_TIME = 1.0f;

	public Material ParticleMatK;
	public Material ParticleMatI;
	public Material ParticleMatC;

	public Path[] paths;

	public SkillAnimIconRoot skillAnimIconRoot;

	Action m_OnComplete;

	Vector3[] mPath;
	
	bool inProgress { 
		get { return gameObject.activeSelf; } 
		set { gameObject.SetActive( value ); } 
	}

	public void Init() {
		inProgress = false;
		skillAnimIconRoot.OnStartAnimEnd += StartAnimEnd;
		skillAnimIconRoot.OnEndAnimEnd += EndAnimEnd;
	}

	public void Destroy() {
		StopAllCoroutines();
		skillAnimIconRoot.OnStartAnimEnd -= StartAnimEnd;
		skillAnimIconRoot.OnEndAnimEnd -= EndAnimEnd;
	}

	public void StartAnim( bool user, int playerIndex, StatType.EMain type, Action onComplete ) {
		inProgress = true;
		m_OnComplete = onComplete;
		
		skillAnimIconRoot.SetIcon(StatType.GetIcon(type));
		skillAnimIconRoot.SetParticlesMat(getParticleMaterial(type));
		
		mPath = GetPath( user, playerIndex, type, false );
		skillAnimIconRoot.transform.position = mPath[0];

		skillAnimIconRoot.PlayStartAnim();
	}

	void StartAnimEnd() {
		if ( inProgress ) {
			LaunchSkill();
		}
	}

	void EndAnimEnd() {
		if ( inProgress ) {
			StartCoroutine( deactivate() );
		}
	}

	void LaunchSkill() {
		iTween.MoveTo(skillAnimIconRoot.gameObject, iTween.Hash("path", mPath, "time", ANIM_TIME, "easetype", iTween.EaseType.easeInQuart, "onComplete", "OnAnimationComplete", "onCompleteTarget", gameObject));
	}

	public Vector3[] GetPath( bool user, int playerIndex, StatType.EMain skillType, bool reversed ) {
		// The user's path is picked by the stat's enum value; other players take the shared tween
		// path with the reversed flag inverted.
		if ( user ) {
			return paths[ (int)skillType ].GetCoords( reversed );
		} else {
			return ShowAddPointsTween.instance.GetPath( playerIndex, !reversed );
		}
	}

	public void StopAnim() {
		if ( !inProgress ) {
			return;
		}
		clear();
	}

	IEnumerator deactivate() {
		yield return 0;
		clear();
	}

	void clear() {
		iTween.Stop( skillAnimIconRoot.gameObject );
		StopAllCoroutines();
		inProgress = false;
		if ( m_OnComplete == null ) {
			return;
		}
		// The callback is detached before it is called, so a StartAnim made from inside it keeps
		// its new callback.
		var complete = m_OnComplete;
		m_OnComplete = null;
		SaveCalls.Call(complete);
	}
	
	Material getParticleMaterial(StatType.EMain type) {
		switch (type) {
		case StatType.EMain.Strength: return ParticleMatK;
		case StatType.EMain.Intellect: return ParticleMatI;
		case StatType.EMain.Style: return ParticleMatC; 
		}
		// Stat types other than the three listed get no material.
		return null;
	}

	[Serializable]
	public struct Path
	{
		public Transform[] nodes;

		/// <summary>
		/// Returns the nodes' world positions in order, or from last to first when reversed.
		/// </summary>
		public Vector3[] GetCoords(bool reversed)
		{
			var coords = new List<Vector3>( nodes.Length );

			for (int i = 0; i < nodes.Length; i++)
			{
				coords.Add(nodes[i].position);
			}

			if (reversed)
				coords.Reverse();

			return coords.ToArray();
		}
	}
}
