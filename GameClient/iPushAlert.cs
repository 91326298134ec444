/*
 * Shows a one-line push alert with an optional press handler. ShowAlert displays the "iPushAlert"
 * UI at once when DisplayUtils.CanDisplayModal allows it. Otherwise it queues the message with its
 * handler and registers ShowDelayed with AlertManager to run when that condition holds.
 * ShowDelayed takes the oldest queued message and its handler and displays it. Init widens the
 * frame to fit the text, a press runs the handler unless a battle is in progress, and OnClose
 * clears the popup flag and the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.Social.Models;
using UnityEngine;

public class iPushAlert : iManager
{
	public UILabel _Message;
	public UISlicedSprite _Frame;
	public static Action _PressHandler;

	public static iPushAlert ActivePushAlert;

	public static string _aMessage = string.Empty;
	public static List<string> delayedMessages = new List<string>();
	private static List<KeyValuePair<string, Action>> delayedHandlers = new List<KeyValuePair<string, Action>> ();

	public static void ShowAlert (string message)
	{
		ShowAlert (message, null);
	}

	public static void ShowAlert (string message, Action onPressHandler)
	{
		// When a float is stored under this key and it is anything but 1, the alert is dropped,
		// not queued.
		if (PlayerPrefs.HasKey ("s_ga") && PlayerPrefs.GetFloat ("s_ga") != 1f) {
			return;
		}

		// The handler is stored only when the alert is shown; a queued alert keeps its own handler.
		_aMessage = message;


		if (!DisplayUtils.CanDisplayModal ()) {
			if (iPushAlert.delayedMessages == null) {
				iPushAlert.delayedMessages = new List<string> ();
			}
			
			// Queueing is keyed by message text, so a repeat of a queued message is dropped
			// together with its handler.
			if (!iPushAlert.delayedMessages.Contains (message)) {
				iPushAlert.delayedMessages.Add (message);
				delayedHandlers.Add (new KeyValuePair<string, Action> (message, onPressHandler));
				AlertManager.RegisterConditionalEvent (new AlertEventCondition (DisplayUtils.CanDisplayModal), ShowDelayed);
			}
			return;
		}

		_PressHandler = onPressHandler;
		DisplayUtils.PopupAlertActive = true;
		iManager.DisplayUI ("iPushAlert", -8.5f, false, true);
	}

	public static void ShowDelayed (object obj)
	{
			if ((iPushAlert.delayedMessages != null) && iPushAlert.delayedMessages.Count > 0) {
			iPushAlert._aMessage = iPushAlert.delayedMessages.FirstOrDefault ();
			// Removes every queued copy of that text and its handler pairs, so each queued text is
			// shown once.
			iPushAlert.delayedMessages.RemoveAll (i => iPushAlert._aMessage == i);
			_PressHandler = delayedHandlers.Find (p => p.Key == iPushAlert._aMessage).Value;
			delayedHandlers.RemoveAll (p => p.Key == iPushAlert._aMessage);
			}

		DisplayUtils.PopupAlertActive = true;
		iManager.DisplayUI ("iPushAlert", -8.5f, false, true);
	}

	public override void Init ()
	{
		base.Init ();

		ActivePushAlert = this;

		_Message.text = _aMessage;

		// The label width plus 20%: a label 200 units wide needs 240. If the frame is narrower,
		// its x scale is set so it spans exactly 240, and its collider is sized to half that
		// width.
		float width = (_Message.relativeSize.x * _Message.transform.localScale.x) * 1.2f;
		float frameWidth = _Frame.relativeSize.x * _Frame.transform.localScale.x;

		if (width > frameWidth) {
			_Frame.transform.localScale = new Vector3 (width / _Frame.relativeSize.x, _Frame.transform.localScale.y, _Frame.transform.localScale.z);

			BoxCollider bc = _Frame.gameObject.GetComponent<BoxCollider> ();
			bc.size = new Vector3 (_Frame.relativeSize.x * _Frame.transform.localScale.x * 0.5f, bc.size.y, bc.size.z);
		}
	}

	public override void OnClose ()
	{
		base.OnClose ();

		DisplayUtils.PopupAlertActive = false;
		_PressHandler = null;
	}

	public override void ButtonPressed (iButton button)
	{
		// A press still closes the alert during a battle; only the handler is skipped.
		if ((BattleManager.Instance == null || !BattleManager.Instance.InProgress) && _PressHandler != null) {
			_PressHandler ();
		}

		RemoveUI (_mID);
	}

	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed (button);
	}

	public void TweenCompleted ()
	{
		RemoveUI (_mID);
	}

}
