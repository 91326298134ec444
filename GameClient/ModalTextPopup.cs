/*
 * Shows a popup with a title and a subject that fade and scale in at a caller-given offset. An
 * optional dimmer and tap prompt can be shown with it. Show replaces any popup already open,
 * stores its arguments in static fields, and displays the menu, whose Awake reads those fields.
 * Dismiss fades the text out, then OnDismissCompleted runs the stored handler and closes the
 * popup. Particle effects are added when the subject contains a currency icon character.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ModalTextPopup : UI_Menu
{
	public LocalizedText Title;
	public LocalizedText Subject;

	public Image Dimmer;

	public GameObject TapToContinue;

	public static ModalTextPopup ActiveInstance;

	//
	// Configuration
	//
	public static string CachedTitle = string.Empty;
	public static string CachedSubject = string.Empty;

	/// <summary>
	/// Static so that Show can pass values to the Awake of an instance that does not exist yet.
	/// Each Show call overwrites all five values.
	/// </summary>
	public static Action CachedPressHandler = null;
	public static Vector3 CachedOffset = new Vector3();

	public static bool CachedShowDimmer = false;

	//
	// Launch
	//
	public static void Show(string title, string subject, Action onPressHandler, Vector3 offset, bool showDimmer = false)
	{
		if (ActiveInstance != null)
		{
			// Destroys the existing popup instead of refusing, unlike the other modals, so the
			// newest call always wins.
			Destroy(ActiveInstance.gameObject);
		}

		CachedTitle = title;
		CachedSubject = subject;
		
		CachedPressHandler = onPressHandler;
		CachedOffset = offset;

		CachedShowDimmer = showDimmer;

		UI_Menu.Display("ModalTextPopup", false);
	}

	public static void Hide()
	{
		if (ActiveInstance == null)
		{
			return;
		}

		ActiveInstance.Close();
	}

	protected override void Awake ()
	{
		base.Awake ();

		ModalTextPopup.ActiveInstance = this;
		
		// One flag controls both the dimmer, at 0.5 alpha when on and 0 when off, and the
		// tap-to-continue prompt.
		DisplayUtils.SetAlpha(Dimmer, CachedShowDimmer ? 0.50f : 0);
		TapToContinue.SetActive(CachedShowDimmer);
		
		// Populate Data
		this.Title.SetText(CachedTitle);
		this.Subject.SetText(CachedSubject);

		// Check for Currency Particle Effects
		if (CachedSubject.Contains(DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems)[0]))
		{
			DisplayUtils.LoadUIParticle("Chest_Drop_Gems"
			                            , this.Subject.cachedTransform.parent
			                            , new Vector2(CachedOffset.x, CachedOffset.y)
			                            , 1
			                            , 1);
		}
		if (CachedSubject.Contains(DisplayUtils.GetCurrencyIcon(CurrencyTypes.Essence)[0]))
		{
			DisplayUtils.LoadUIParticle("Chest_Drop_Orbs"
			                            , this.Subject.cachedTransform.parent
			                            , new Vector2(CachedOffset.x, CachedOffset.y)
			                            , 1
			                            , 1);
		}
		if (CachedSubject.Contains(DisplayUtils.GetCurrencyIcon(CurrencyTypes.Coins)[0]))
		{
			DisplayUtils.LoadUIParticle("Chest_Drop_Gold"
			                            , this.Subject.cachedTransform.parent
			                            , new Vector2(CachedOffset.x, CachedOffset.y)
			                            , 1
			                            , 1);
		}
		if (CachedSubject.Contains(DisplayUtils.GetCurrencyIcon(CurrencyTypes.Dust)[0]))
		{
			DisplayUtils.LoadUIParticle("Chest_Drop_Dust"
			                            , this.Subject.cachedTransform.parent
			                            , new Vector2(CachedOffset.x, CachedOffset.y)
			                            , 1
			                            , 1);
		}

		// Dynamic positioning for animation
		Vector3 titleDestScale = this.Title.cachedTransform.localScale;
		this.Title.cachedTransform.localPosition += CachedOffset;
		this.Title.cachedTransform.localScale = Vector3.one;
		this.Title.alpha = 0;
		
		LeanTween.scale(this.Title.gameObject, titleDestScale, 0.2f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.alpha(this.Title.gameObject, 1, 0.2f).setEase(LeanTweenType.easeOutQuad);

		// Dynamic positioning for animation
		Vector3 subjectDestScale = this.Subject.cachedTransform.localScale;
		this.Subject.cachedTransform.localPosition += CachedOffset;
		this.Subject.cachedTransform.localScale = Vector3.one;
		this.Subject.alpha = 0;
		
		LeanTween.scale(this.Subject.gameObject, subjectDestScale, 0.2f).setEase(LeanTweenType.easeOutQuad);
		// The subject fades in over 0.3 s, a little longer than the title's 0.2 s.
		LeanTween.alpha(this.Subject.gameObject, 1, 0.3f).setEase(LeanTweenType.easeOutQuad);
	}
	
	//
	// Events
	//
	public void OnDismissCompleted(object obj)
	{
		// The handler runs before Close, while the popup still exists.
		if (CachedPressHandler != null)
			CachedPressHandler();

		this.Close();
	}

	/// <summary>
	/// Guards Dismiss so that repeated taps start only one fade and register only one completion.
	/// </summary>
	bool _dismissed;

	public void Dismiss()
	{
		if (_dismissed)
			return;

		_dismissed = true;

		// Forces full opacity first, so the fade-out starts from 1 even if the fade-in had not
		// finished.
		this.Title.alpha = 1;
		this.Subject.alpha = 1;

		LeanTween.alpha(this.Title.gameObject, 0, 0.2f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.alpha(this.Subject.gameObject, 0, 0.2f).setEase(LeanTweenType.easeOutQuad);

		// The 0.2 s delay matches the fade-out time, so the handler and the close come only after
		// the text has faded.
		AlertManager.RegisterEvent(0.2f, OnDismissCompleted);
	}	
}
