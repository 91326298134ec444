/*
 * Shows a single title-and-subject notice. Every Show overload funnels into the five-argument
 * form. That form destroys any notice already on screen, stores the texts, duration, press handler
 * and offset in static fields, and asks iManager.DisplayUI to build the "iNotice" UI. Init on the
 * new instance then reads those statics, so they must be written before DisplayUI runs. A positive
 * duration starts a timer that calls Dismiss, otherwise a button press does; Dismiss fades both
 * labels out, and the end of the title fade runs OnDismissCompleted, which calls the press handler
 * and removes the UI.
 */
using System;
using System.Collections;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class iNotice : iManager
{
	public UILabel _Title;
	public UILabel _Subject;
	
	/// <summary>
	/// Set in Init to the newest instance; Show uses it to replace an existing notice, and the
	/// timer checks it before dismissing.
	/// </summary>
	public static iNotice ActiveNotice;

	public static string _TitleText = string.Empty;
	public static string _SubjectText = string.Empty;
	public static float _Duration = 0f;
	public static Action _PressHandler = null;
	public static Vector3 _offset = new Vector3();

	/// <summary>
	/// Overloads without a duration pass 0, so the notice stays until pressed; Vector2.zero
	/// converts to a zero Vector3 offset.
	/// </summary>
	public static void Show (string title, string subject)
	{
		Show (title, subject, 0f, null, Vector2.zero);
	}

	public static void Show (string title, string subject, Action onPressHandler)
	{
		Show (title, subject, 0f, onPressHandler, Vector2.zero);
	}

	public static void Show (string title, string subject, float durationInSeconds)
	{
		Show (title, subject, durationInSeconds, null, Vector2.zero);
	}

	public static void Show (string title, string subject, Vector3 offset)
	{
		Show (title, subject, 0f, null, offset);
	}

	public static void Show (string title, string subject, Action onPressHandler, Vector3 offset)
	{
		Show (title, subject, 0f, onPressHandler, offset);
	}

	public static void Show (string title, string subject, float durationInSeconds, Vector3 offset)
	{
		Show (title, subject, durationInSeconds, null, offset);
	}

	public static void Show (string title, string subject, float durationInSeconds, Action onPressHandler, Vector3 offset)
	{
		// Destroying the old GameObject also stops its pending duration coroutine.
		if (iNotice.ActiveNotice != null) {
			Destroy (iNotice.ActiveNotice.gameObject);
		}

		_TitleText = title;
		_SubjectText = subject;
		_Duration = durationInSeconds;
		_PressHandler = onPressHandler;
		_offset = offset;

		iManager.DisplayUI ("iNotice", -6.8f, false);
	}

	public override void Init ()
	{
		iNotice.ActiveNotice = this;
		
		_Title.text = iNotice._TitleText;
		_Subject.text = iNotice._SubjectText;

		// Each currency whose icon's first element appears in the subject gets its own particle
		// under the subject label, 10 units back on z, so a subject naming both gold and gems
		// loads two.
		if (iNotice._SubjectText.Contains (DisplayUtils.GetCurrencyIcon (CurrencyTypes.Gems) [0])) {
			DisplayUtils.LoadUIParticle ("Chest_Drop_Gems", _Subject.gameObject.transform, Vector3.back * 10f);
		}

		if (iNotice._SubjectText.Contains (DisplayUtils.GetCurrencyIcon (CurrencyTypes.Orbs) [0])) {
			DisplayUtils.LoadUIParticle ("Chest_Drop_Orbs", _Subject.gameObject.transform, Vector3.back * 10f);
		}

		if (iNotice._SubjectText.Contains (DisplayUtils.GetCurrencyIcon (CurrencyTypes.Gold) [0])) {
			DisplayUtils.LoadUIParticle ("Chest_Drop_Gold", _Subject.gameObject.transform, Vector3.back * 10f);
		}

		if (iNotice._SubjectText.Contains (DisplayUtils.GetCurrencyIcon (CurrencyTypes.AscensionDust) [0])) {
			DisplayUtils.LoadUIParticle ("Chest_Drop_Dust", _Subject.gameObject.transform, Vector3.back * 10f);
		}

		_Title.cachedTransform.localPosition += iNotice._offset;
		// Begin targets Vector3.one, then the target is replaced with the label's current scale,
		// so the label grows from 1 to its laid-out scale while its alpha goes from 0 to 1 over
		// 0.2 s (the subject takes 0.3 s).
		TweenScale tsT = TweenScale.Begin (_Title.gameObject, 0.2f, Vector3.one);
		tsT.method = UITweener.Method.EaseOut;
		tsT.to = _Title.transform.localScale;
		tsT.from = Vector3.one;
		TweenAlpha taT = TweenAlpha.Begin (_Title.gameObject, 0.2f, 1f);
		taT.method = UITweener.Method.EaseOut;
		taT.from = 0f;

		_Subject.cachedTransform.localPosition += iNotice._offset;
		TweenScale tsS = TweenScale.Begin (_Subject.gameObject, 0.2f, Vector3.one);
		tsS.method = UITweener.Method.EaseOut;
		tsS.to = _Subject.transform.localScale;
		tsS.from = Vector3.one;
		TweenAlpha taS = TweenAlpha.Begin (_Subject.gameObject, 0.3f, 1f);
		taS.method = UITweener.Method.EaseOut;
		taS.from = 0f;

		if (iNotice._Duration > 0f) {
			StartCoroutine (BeginDuration ());
		}
	}

	public void OnDismissCompleted (UITweener tween)
	{
		if (iNotice._PressHandler != null) {
			iNotice._PressHandler ();
		}

		RemoveUI (_mID);
	}

	private IEnumerator BeginDuration ()
	{
		yield return new WaitForSeconds (iNotice._Duration);

		if (iNotice.ActiveNotice != null) {
			if (!_dismissed) {
				Dismiss ();
			}
		}
	}

	private void Dismiss ()
	{
		// Set first so a press and the timer cannot start a second fade.
		_dismissed = true;
		TweenAlpha taT = TweenAlpha.Begin (_Title.gameObject, 0.2f, 0f);
		taT.method = UITweener.Method.EaseOut;
		taT.from = 1f;
		// Only the title fade reports completion, so OnDismissCompleted runs once per dismissal.
		taT.eventReceiver = this.gameObject;
		taT.callWhenFinished = "OnDismissCompleted";
		TweenAlpha taS = TweenAlpha.Begin (_Subject.gameObject, 0.2f, 0f);
		taS.method = UITweener.Method.EaseOut;
		taS.from = 1f;
	}

	public override void ButtonPressed (iButton button)
	{
		if (_dismissed) {
			return;
		}

		Dismiss ();
	}

	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed (button);
	}

	private bool _dismissed;
}
