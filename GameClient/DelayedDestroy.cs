/*
 * Removes the object Delay seconds after each enable: unparented and deactivated for reuse when
 * Recycle is set, otherwise destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Custom/Delayed Destroy")]
public class DelayedDestroy : MonoBehaviour {
	public float Delay;
	public bool Recycle = true;
	public bool unparentTrail = false;
	
	private TrailRenderer t;

	void OnEnable () {
		if (unparentTrail) {
			t = GetComponent<TrailRenderer>();
		}

		StartCoroutine(TimedDisable());
	}

	IEnumerator TimedDisable()
	{
		yield return new WaitForSeconds (Delay);
		
		// With a TrailRenderer present, the object is detached first and removal is put off by the
		// trail's time; without one, removal happens at once.
		if(unparentTrail && (bool) t){
			gameObject.transform.parent = null;
			StartCoroutine(DropTrail());
		}else{
			kill();		
		}
	}

	IEnumerator DropTrail ()
	{
		//wait for the trail to finish
		yield return new WaitForSeconds(t.time);

		kill();
	}
	
	void kill()
	{
		if(Recycle)
		{
			gameObject.transform.parent = null;
			gameObject.SetActive(false);
		}

		else
		{
			Destroy(gameObject);
		}
	}
}
