using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on a stone-form effect (the statue enter and exit effects). The effect stays until end() is
/// called; it then plays on for EndDelay seconds, stops emitting, and destroys itself once its
/// particles have died out.
/// </summary>
public class Stoneform : MonoBehaviour
{
	[Tooltip("Seconds the effect plays on after end() before it stops emitting")]
	public float EndDelay = 1f;

	private bool ending;

	/// <summary>
	/// Calls after the first do nothing.
	/// </summary>
	public void end()
	{
		if (ending)
		{
			return;
		}

		ending = true;
		StartCoroutine(EndSequence());
	}

	IEnumerator EndSequence()
	{
		if (EndDelay > 0)
		{
			yield return new WaitForSeconds(EndDelay);
		}

		ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in ps)
		{
			p.Stop(true);
		}

		// Null and finished systems count as dead, so an effect with no particle systems goes at once.
		while (true)
		{
			bool allDead = true;
			foreach (ParticleSystem p in ps)
			{
				if (p != null && p.IsAlive(true))
				{
					allDead = false;
					break;
				}
			}

			if (allDead)
			{
				break;
			}

			yield return null;
		}

		Destroy(gameObject);
	}
}
