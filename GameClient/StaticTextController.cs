/*
 * Plays a one-shot popup animation on a text or sprite element. It first fades the element in and
 * shrinks it from 50 times its starting scale down to 3 times. It then fades the element out and
 * resets it. Init caches the transform's starting y scale and y position, and the running flag
 * ignores further Init calls until the coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public enum QueuedTextTransitions
{
	Floating,
	Popup,
	Static
}

public enum QueuedTextTypes
{
	Damage,
	Heal,
}

public enum QueuedTextTriggers
{
	Immediate,
	OnVisualImpact,
	OnAbilityComplete,
	OnRoundEnd
}

public class StaticTextController : MonoBehaviour
{
	#region Variables
	public LocalizedText textTarget;
	public LocalizedText sourceTarget;
	public Image spriteTarget;
	
	private Transform cachedTransform;
	private float originalScale;
	private float originalPosition;
	
	private bool running;
	#endregion
	
	#region Public APIs
	public void Init(float duration)
	{
		// A call made during playback is dropped, along with its duration.
		if (running) return;
		Debug.Log("Running Popup Text Controller");
		running = true;
		
		cachedTransform = transform;
		originalScale = cachedTransform.localScale.y;
		originalPosition = cachedTransform.localPosition.y;
		
		StartCoroutine(Init_Routine(duration));
	}

	public IEnumerator Init_Routine(float time)
	{
		OnUpdateAlpha(0.0F);
		OnUpdateScale(50.0F);

		// For time 3, the fade-in takes 0.3 s and the shrink takes 1 s, the fade-out starts at 2
		// s, and the reset happens at about 3 s.
		LeanTween.value(gameObject, OnUpdateAlpha, 0.0F, 1.0F, time * 0.1F).setEase(LeanTweenType.easeInOutQuad);
		LeanTween.value(gameObject, OnUpdateScale, 50.0F, 3.0F, time * 0.333F).setEase(LeanTweenType.easeOutBack);

		yield return new WaitForSeconds(time * 0.666F);
		
		LeanTween.value(gameObject, OnUpdateAlpha, 1.0F, 0.0F, time * 0.333F).setEase(LeanTweenType.easeInOutQuad);
		
		yield return new WaitForSeconds(time * 0.333F);
		
		OnUpdateAlpha(0.0F);
		OnUpdateScale(1.0F);
		
		running = false;
	}
	#endregion
	
	#region Private APIs
	private void OnUpdateAlpha(float val)
	{
		if (textTarget != null)
		{
			textTarget.alpha = val;
		}
		if (sourceTarget != null)
		{
			sourceTarget.alpha = val;
		}
		if (spriteTarget != null)
		{
			DisplayUtils.SetAlpha(spriteTarget, val);
		}
	}
	
	private void OnUpdateScale(float val)
	{
		if (cachedTransform != null)
		{
			// The factor is applied to the cached y scale on both x and y; before Init has cached
			// the transform, this does nothing.
			cachedTransform.localScale = new Vector3(originalScale * val, originalScale * val, cachedTransform.localScale.z);
		}
	}
	
	private void OnUpdatePosition(float val)
	{
		if (cachedTransform != null)
		{
			cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, originalPosition + val, cachedTransform.localPosition.z); 
		}
	}
	#endregion
}
