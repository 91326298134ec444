/*
 * Drives the Animator float "Idle02" upward in elastic steps: each IncreaseEffect call tweens
 * Blend up by 0.16 over one second, and calls do nothing once Blend reaches 0.99. Init must run
 * first.
 */
using UnityEngine;

public class GrowthEffect : MonoBehaviour 
{
	private float Blend;
	private Animator Anim;

	// Use this for initialization
	public void Init () 
	{
		Anim = GetComponent<Animator>();
	}

	public void IncreaseEffect()
	{	
		if (Blend < 0.99f)
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", Blend, 
												  "to", Blend + 0.16f, 
												  "time", 1.0f, 
												  "onupdatetarget", gameObject, 
												  "onupdate", "TweenOnUpdateCallBack", 
												  "easetype", iTween.EaseType.easeOutElastic));

		}
	}

	public void TweenOnUpdateCallBack(float val)
	{
		Blend = val;
		Anim.SetFloat("Idle02", Blend);
	}
}
