using System;
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class TimeManager : MonoBehaviour
{
	private static TimeManager Instance;

	/// <summary>
	/// Will cool down the game by the amount on each gun impact.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public static void MultiplyTimescale (float amount, float duration = 0)
	{
		if (Instance == null)
			return;

		// Applied immediately; the timed path only schedules the division that undoes it.
		Time.timeScale *= amount;

		// Zero duration means the change is never undone automatically.
		if (duration == 0)
			return;

		Instance.multiplyTimescale (amount, duration);
	}

	/// <summary>
	/// Sets the timescale bypassing the cooldown.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public static void SetTimescale (float amount)
	{
		if (Instance == null)
			return;
		
		Instance.setTimescale (amount);
	}

	public static void ResetTimescale(float delay)
	{
		if (Instance == null)
			return;

		// Waits in unscaled time, so a zero time scale cannot stall the reset.
		Instance.StartCoroutine(Instance.resetTimeScale_Routine(delay));
	}

	IEnumerator resetTimeScale_Routine(float delay)
	{
		float elapsed = 0;
		while(elapsed < delay)
		{
			elapsed+= Time.unscaledDeltaTime;
			yield return null;
		}
		// Clearing pending ids stops running multiply routines from dividing the new scale.
		Instance.setTimescale(1);
	}

	private int ids = 0;
	private List<int> validIds = new List<int>();

	void Start ()
	{
		// Calls made before Start runs are silently ignored.
		Instance = this;
	}

	/// <summary>
	/// Sets the timescale bypassing the cooldown.
	/// </summary>
	/// <param name="amount">Amount.</param>
	private void setTimescale (float amount)
	{
		validIds.Clear ();
		Time.timeScale = amount;
	}

	/// <summary>
	/// Will cool down the game by the amount then re-animate after the given duration.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="duration">Duration.</param>
	private void multiplyTimescale (float amount, float duration = 0)
	{
		// Each id marks one pending restore; removing it after the division keeps a restore from
		// happening twice.
		int id = ids++;
		validIds.Add (id);
		StartCoroutine (multiplyTimescale_Routine (amount, duration, id));
	}

	private IEnumerator multiplyTimescale_Routine (float amount, float duration, int id)
	{
		float elapsed = 0;

		while (elapsed < duration) {
			elapsed += Time.unscaledDeltaTime;

			yield return null;
		}

		if (validIds != null && validIds.Contains(id))
		{
			// Dividing by the same amount undoes the multiplication: 1 times 0.5 is 0.5, then 0.5
			// divided by 0.5 gives 1.
			Time.timeScale /= amount;
			validIds.Remove (id);
		}
	}

}
