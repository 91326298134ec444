/*
 * Shows a screen-space health bar above one character whenever that character's displayed health
 * changes. Init subscribes to the static BattleEvents.OnVisualHealthModified event and sets the
 * slider to the starting health fraction. Each matching event cancels running tweens, tweens the
 * slider from its current value to the new fraction over 0.75 s, and asks AlertManager to start a
 * fade 2 s later. The fade lowers both images' alpha and hides the bar when it finishes. Every
 * tween frame moves the bar over the character's world object, and OnDestroy unsubscribes.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class FloatingHealthBar : MonoBehaviour 
{
	public UnityEngine.UI.Slider HealthBar;
	public UnityEngine.UI.Image HealthBarForeground;
	public UnityEngine.UI.Image HealthBarBackground;

	private CharacterManager Source;
	private RectTransform cachedTransform;

	public void Awake()
	{
		// Both images start fully transparent, so nothing shows before the first health change.
		DisplayUtils.SetAlpha (HealthBarForeground, 0f);
		DisplayUtils.SetAlpha (HealthBarBackground, 0f);
	}

	public void Init(CharacterManager source)
	{
		// The transform is cached before the null check, so UpdatePosition has it even when no
		// source is given.
		this.cachedTransform = this.GetComponent<RectTransform> ();

		if(source == null)
			return;
		
		this.Source = source;
		BattleEvents.OnVisualHealthModified += OnVisualHealthModified;

		// Fraction of health left: 30 of 120 gives 0.25.
		this.HealthBar.value = (float)this.Source.CachedCharacter.CurrentHealth / (float)this.Source.CachedCharacter.Health;

		this.HealthBar.gameObject.SetActive (false);
	}

	private void OnVisualHealthModified(CharacterManager character)
	{
		if (this.gameObject == null) 
			return;
		else if (this.HealthBar == null)
			return;
		else if (this.Source == null)
			return;
		else if (character != this.Source)
			return;

		// Cancelling stops any fill or fade already running on this object, so a new hit starts
		// from the bar's current value instead of racing an older tween.
		LeanTween.cancel (this.gameObject);

		this.HealthBar.gameObject.SetActive (true);

		DisplayUtils.SetAlpha (HealthBarForeground, 1f);
		DisplayUtils.SetAlpha (HealthBarBackground, 0.5f);

		float fromValue = this.HealthBar.value;
		float toValue = (float)this.Source.CachedCharacter.CurrentHealth / (float)this.Source.CachedCharacter.Health;

		LeanTween.value (this.gameObject, this.OnTweenUpdate, fromValue, toValue, 0.75f).setEase(LeanTweenType.linear).setUseEstimatedTime(true);
		AlertManager.RegisterEvent (2f, this.BeginFadeOut);
	}

	private void BeginFadeOut(object parameters)
	{
		// Unity's overloaded equality makes this true once the component is destroyed, so delayed
		// callbacks end here instead of touching a dead object.
		if (this == null) 
			return;

		LeanTween.value (this.gameObject, this.OnFadeUpdate, 1f, 0f, 0.75f).setOnComplete (this.OnFadeComplete).setEase (LeanTweenType.linear).setUseEstimatedTime (true);
	}

	private void OnTweenUpdate(float progress)
	{
		if (this == null) 
			return;
		if (this.HealthBar == null)
			return;

		this.UpdatePosition ();

		this.HealthBar.value = progress;

		// The first value, used as the red channel, is 0 at full health and reaches 1 at half. The
		// second, used as the green channel, stays at 1 down to half and then falls to 0. So 1.0
		// is green (0,1,0), 0.5 is yellow (1,1,0), 0.25 is (1,0.5,0) and 0 is red. The current
		// alpha is kept.
		float greenIntensity = 1f - Mathf.Max (0, this.HealthBar.value - 0.5f) * 2f;
		float redIntensity = Mathf.Min (1, this.HealthBar.value * 2f);

		this.HealthBarForeground.color = new Color (greenIntensity, redIntensity, 0, this.HealthBarForeground.color.a);
	}

	private void OnFadeUpdate(float progress)
	{
		if (this == null) 
			return;
		if (this.HealthBar == null)
			return;

		this.UpdatePosition ();

		DisplayUtils.SetAlpha (HealthBarForeground, progress);
		// The background fades at half the foreground's alpha, keeping the 1 to 0.5 ratio set when
		// the bar is shown.
		DisplayUtils.SetAlpha (HealthBarBackground, progress / 2f);
	}

	private void OnFadeComplete()
	{
		if (this == null) 
			return;
		if (this.HealthBar == null)
			return;

		this.HealthBar.gameObject.SetActive (false);
	}

	private void UpdatePosition()
	{
		GameObject sourceObject = this.Source.GetWorldObject ();
		if (sourceObject != null)
		{
			// The screen point moves 50 px left and 150 px up, then is divided by the canvas scale
			// factor to get canvas units. A missing canvas or a zero factor uses 1 instead. Screen
			// (600, 400) at scale 2 gives (275, 275).
			Vector3 itemPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, sourceObject.transform.position);

			itemPosition.x -= 50;
			itemPosition.y += 150;

			Canvas canvas = base.gameObject.GetComponentInParent<Canvas>();

			if(this.cachedTransform != null)
				this.cachedTransform.anchoredPosition = itemPosition / (canvas == null || canvas.scaleFactor == 0 ? 1 : canvas.scaleFactor);
		}
	}

	public void OnDestroy()
	{
		// The event is static, so without this it would keep calling into a destroyed component.
		BattleEvents.OnVisualHealthModified -= OnVisualHealthModified;
	}
}
