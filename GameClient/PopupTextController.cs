/*
 * Plays a one-shot popup. The targets fade in while shrinking from 10x to 2x and drift up 50 units
 * over the full duration. Over the last fifth they fade out and grow back to 10x, then the start
 * pose is restored. Init ignores calls while a run is active.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class PopupTextController : MonoBehaviour {

	public LocalizedText textTarget;
	public LocalizedText sourceTarget;
	public Image spriteTarget;
	
	Transform cachedTransform;
	float originalScale;
	float originalPosition;

	bool running;
	
	public void Init(float duration) {
		if(running == true) return;
		
		running = true;
		
		this.cachedTransform = this.transform;

		// The tweens work relative to these captured y values. Both x and y scale are set from the
		// y value, and z is kept.
		this.originalScale = this.cachedTransform.localScale.y;
		this.originalPosition = this.cachedTransform.localPosition.y;

		StartCoroutine(this.Init_Routine(duration));
	}

	public IEnumerator Init_Routine(float time) {
		OnUpdateAlpha(0f);
		OnUpdateScale(0.01f);
		OnUpdatePosition(0f);

		LeanTween.value(gameObject, OnUpdateAlpha, 0f, 1f, time * 0.4f).setEase(LeanTweenType.easeInQuad);
		LeanTween.value(gameObject, OnUpdateScale, 10f, 2f, time * 0.4f).setEase(LeanTweenType.easeOutBack);
		
		LeanTween.value(gameObject, OnUpdatePosition, 0f, 50f, time).setEase(LeanTweenType.easeOutQuad);

		// For a duration of 2, the fade-in and shrink take 0.8s and the rise takes the full 2s.
		// The fade-out starts at 1.6s and lasts 0.4s.
		yield return new WaitForSeconds(time * 0.8f);
		
		LeanTween.value(gameObject, OnUpdateAlpha, 1f, 0f, time * 0.2f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.value(gameObject, OnUpdateScale, 2f, 10f, time * 0.2f).setEase(LeanTweenType.easeOutQuad);

		yield return new WaitForSeconds(time * 0.2f);
		
		OnUpdateAlpha(0f);
		OnUpdateScale(1f);
		OnUpdatePosition(0f);

		running = false;
	}
	
	void OnUpdateAlpha(float val) {
		if(textTarget != null) {
			textTarget.alpha = val;
		}
		if(sourceTarget != null) {
			sourceTarget.alpha = val;
		}
		if(spriteTarget != null) {
			DisplayUtils.SetAlpha(spriteTarget, val);
		}
	}
	
	void OnUpdateScale(float val) {
		if(cachedTransform != null) {
			cachedTransform.localScale = new Vector3(this.originalScale * val, this.originalScale * val, this.cachedTransform.localScale.z);
		}
	}
	
	void OnUpdatePosition(float val) {
		if(cachedTransform != null) {
			cachedTransform.localPosition = new Vector3(this.cachedTransform.localPosition.x, this.originalPosition + val, this.cachedTransform.localPosition.z);
		}
	}
	
}
