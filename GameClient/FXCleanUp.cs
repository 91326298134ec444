/*
 * Cleans up a spawned effect once it is enabled, by one of two paths. With ParticleSystemIsAlive
 * set, it destroys the object when the particle systems found on enable have all finished.
 * Otherwise it runs two timed steps: first it unparents and stops emission after Delay1, then it
 * destroys the object after Delay2.
 */
using UnityEngine;
using System.Collections;

public class FXCleanUp : MonoBehaviour
{			
	[Tooltip("Use this delay to unparent trails and stop particle emission")]
	public float Delay1;
	[Tooltip("Use this delay to destroy this gameobject")]
	public float Delay2;

	[Tooltip("Unparents this gameobject after delay1")]
	public bool Unparent = true;
	[Tooltip("Stops particle emission this gameobject after delay1")]
	public bool StopEmmisson = true;
	[Tooltip("Destroys this gameobject after delay2")]
	public bool Kill = true;

	[Tooltip("Automically destroeys this gameobject when all particle systems are done")]
	public bool ParticleSystemIsAlive = true;
	[Tooltip("Automatically sets delay2 to the trail renderer's lifetime")]
	public bool UseTrailLife;

	private ParticleSystem[] ps;

	void OnEnable()
	{
		// The list is taken once per enable, so particle systems added later are not watched by
		// CheckPS.
		ps = GetComponentsInChildren<ParticleSystem>();
		if (GetComponent<TrailRenderer>() && UseTrailLife == true)
		{
			// With UseTrailLife set and a TrailRenderer present, the trail's time replaces any
			// Delay2 set in the inspector.
			Delay2 = GetComponent<TrailRenderer>().time;
		}

		if (ParticleSystemIsAlive == true)
		{
			StartCoroutine(CheckPS());
		}
		else
		{
			StartCoroutine(task1());
		}
	}

	IEnumerator CheckPS()
	{

		// Checks begin after half a second and then repeat every frame. An empty list, or one
		// where every entry is null, counts as finished, so such an object is destroyed at that
		// first check.
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			bool allDead = true;
			foreach (ParticleSystem p in ps)
			{
				if (p == null || p.IsAlive(true) == false)
				{
					continue;
				}

				allDead = false;
				break;
			}

			if (allDead == true)
			{
				Destroy(gameObject);
				break;
			}
			else
			{
				yield return null;
			}
		}
	}

	IEnumerator task1()
	{
		yield return 0;

		if (Delay1 > 0)
		{
			yield return new WaitForSeconds(Delay1);
		}

		if (Unparent == true)
		{
			// Moves the effect into the battle scene's effects container so it no longer follows
			// its old parent.
			BattleSceneLoader.AddChild(transform, BattleSceneLoader.BattleObjectTypes.Effects);
		}

		if (StopEmmisson == true)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			{	
				ParticleSystem.EmissionModule emission = p.emission;
				emission.enabled = false;
			}
		}

		StartCoroutine(task2());
	}

	IEnumerator task2()
	{
		yield return 0;

		if (Delay2 > 0)
		{
			yield return new WaitForSeconds(Delay2);
		}

		if (Kill == true)
		{	
			Destroy(gameObject);
		}
	}

}
