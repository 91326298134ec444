/*
 * Once at start, applies animSpeed to each state of the attached Animation whose name is listed in
 * AnimationClips.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimSpeedControl : MonoBehaviour {

	public float animSpeed;

	public List<string> AnimationClips;

	// Use this for initialization
	void Start () {

		if(AnimationClips == null || AnimationClips.Count == 0)
		{
			return;
		}

		Animation anim = gameObject.GetComponent<Animation>();
		
		if(anim == null)
		{
			return;
		}

		foreach (AnimationState state in anim)
		{
			// Unlisted states keep their current speed.
			if(AnimationClips.Contains(state.name))
			{
				state.speed = animSpeed;
			}
		}
	
	}
	

}
