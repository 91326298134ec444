/*
 * Detaches the object to the scene root once delay seconds have passed since each enable.
 */
using UnityEngine;

[AddComponentMenu("Custom/Unparenter")]
public class Unparenter : MonoBehaviour {
	
	public float delay;
	private float StartTime;
	
	void OnEnable () {
		
		StartTime = Time.time;
	}
	
	void Update () {
		if (Time.time - StartTime > delay){
			transform.parent = null;
		}
	}
}
