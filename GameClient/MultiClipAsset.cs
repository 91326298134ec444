/*
 * Plays every clip of the object's Animation component in turn, waiting each clip's length before
 * starting the next; it does nothing if there is no Animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiClipAsset : MonoBehaviour {

	private IEnumerator Start() {
		Animation cachedAnimation = gameObject.GetComponent<Animation>();
		if (cachedAnimation==null)
			yield break;
		List<AnimationState> states = new List<AnimationState>();
		foreach (AnimationState state in cachedAnimation)
			states.Add(state);
		foreach (AnimationState state in states) {
			cachedAnimation.Play(state.name);
			yield return new WaitForSeconds(state.length);
		}
	}

}
