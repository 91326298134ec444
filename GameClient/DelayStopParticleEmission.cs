/*
 * Each time the object is enabled, turns on emission of the particle systems on it and its
 * children, then after Delay seconds detaches it from its parent and stops emission.
 */
using UnityEngine;
using System.Collections;

public class DelayStopParticleEmission : MonoBehaviour {
	
	public float Delay;
	
	ParticleSystem[] ps;
	
	void OnEnable()
	{
		// Systems are looked up only on the first enable.
		if (ps == null)
		{
			ps = GetComponentsInChildren<ParticleSystem>();
		}
		
		foreach (ParticleSystem particle in ps) 
		{
			if(particle == null)
			{
				continue;
			}
			
			particle.enableEmission = true;
		}
		
		StartCoroutine(TimedParticleStopper());
		
		return;
	}
	
	public IEnumerator TimedParticleStopper()
	{
		yield return new WaitForSeconds(Delay);
		
		transform.parent = null;
		
		foreach (ParticleSystem particle in ps) 
		{
			if(particle == null)
			{
				continue;
			}
			
			particle.enableEmission = false;
		}
	}
}
