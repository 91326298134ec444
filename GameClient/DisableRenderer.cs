/*
 * Hides the object's renderer once, Delay seconds after the component starts.
 */
using UnityEngine;
using System.Collections;

public class DisableRenderer : MonoBehaviour {
	
	public float Delay;
	
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(Delay);
		
		renderer.enabled = false;
	}
}
