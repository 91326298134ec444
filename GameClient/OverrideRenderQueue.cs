/*
 * Waits delay seconds after Start, then adds queueRenderOffset to the render queue of the material
 * at materialIndex on this object's Renderer.
 */
using UnityEngine;
using System.Collections;

using TorlaNex.MightAndMayhem.Client.Data;

public class OverrideRenderQueue : MonoBehaviour {
	public float delay = 0f;
	public int queueRenderOffset = 0;
	public int materialIndex = 0;
	
	IEnumerator Start() {
		yield return new WaitForSeconds(delay);
		GetComponent<Renderer>().materials[materialIndex].renderQueue += queueRenderOffset;
	}
	
}
