/*
 * Plays a one-shot pop-up animation on a text label, an optional source label and an optional
 * sprite. Over one duration the items fade in to 0.8 alpha during the first 20%, grow from half to
 * full scale during the first half, rise 150 units across the whole time, and fade out during the
 * second half. Init records the starting y scale and y position, and the tween callbacks apply
 * their values relative to these. A running flag ignores further Init calls until the coroutine
 * ends and restores scale and position.
 */
using UnityEngine;
using System.Collections;

public class FloatingTextController : MonoBehaviour
{
	#region [ Unity UI To-Map ]
	public LocalizedText textTarget;
	public LocalizedText sourceTarget;
	public UnityEngine.UI.Image spriteTarget;
	#endregion
	
	private Transform cachedTransform;
	private float originalScale;
	private float originalPosition;
	
	/// <summary>
	/// Set by Init and cleared at the end of Init_Routine; Init returns early while it is true.
	/// </summary>
	private bool running = false;
	public void Init(float duration)
	{
		if (this.running)
			return;

		this.running = true;

		cachedTransform = this.transform;
		// Only the y scale is recorded, and OnUpdateScale applies it to both x and y.
		originalScale = cachedTransform.localScale.y;
		originalPosition = cachedTransform.localPosition.y;

		StartCoroutine (Init_Routine (duration));
	}
	
	public IEnumerator Init_Routine(float time)
	{
		// The item is hidden and shrunk before the tweens start, so the first frame does not flash
		// at full size.
		OnUpdateAlpha (0);
		OnUpdateScale (0.5f);
		OnUpdatePosition (0);
		
		LeanTween.value (this.gameObject, this.OnUpdateAlpha, 0, 0.8f, (time * 0.2f)).setEase (LeanTweenType.easeOutQuad);
		LeanTween.value (this.gameObject, this.OnUpdateScale, 0.5f, 1, (time * 0.5f)).setEase (LeanTweenType.easeOutQuad);
		LeanTween.value (this.gameObject, this.OnUpdatePosition, 0, 150, time).setEase (LeanTweenType.easeOutQuad);
		
		// With time 2: fade-in lasts 0.4 s, scaling 1 s and rising 2 s. After this 1 s wait the
		// fade-out runs for the remaining 1 s.
		yield return new WaitForSeconds (time * 0.5f);
		
		LeanTween.value (this.gameObject, this.OnUpdateAlpha, 0.8f, 0, (time * 0.5f)).setEase (LeanTweenType.easeOutQuad);
		
		yield return new WaitForSeconds (time * 0.5f);
		
		// Scale and position go back to their recorded values so the object can be played again;
		// alpha stays at 0.
		OnUpdateAlpha (0);
		OnUpdateScale (1);
		OnUpdatePosition (0);

		this.running = false;
	}
	
	private void OnUpdateAlpha(float val)
	{
		if (textTarget != null)
			textTarget.alpha = val;
		
		if (sourceTarget != null)
			sourceTarget.alpha = val;
		
		if (spriteTarget != null)
			DisplayUtils.SetAlpha(spriteTarget, val);
	}
	
	private void OnUpdateScale(float val)
	{
		if (cachedTransform != null)
			cachedTransform.localScale = new Vector3 (originalScale * val, originalScale * val, cachedTransform.localScale.z);
	}
	
	private void OnUpdatePosition(float val)
	{
		if (cachedTransform != null)
			cachedTransform.localPosition = new Vector3 (cachedTransform.localPosition.x, originalPosition + val, cachedTransform.localPosition.z);
	}
}
