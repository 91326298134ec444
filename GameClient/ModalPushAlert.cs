/*
 * Shows a short alert that slides its container in, waits, slides out and closes itself, or closes
 * early when tapped and runs an optional handler. Callers use the static ShowAlert. It either
 * copies the texts, language ids and handler into the static cached fields and displays the
 * "ModalPushAlert" menu, or, when DisplayUtils.CanDisplayModal says no, queues a PushAlertData and
 * registers ShowDelayed to run once that check passes. Awake reads the cached fields, so they must
 * be set before Display is called. DisplayUtils.PopupAlertActive is raised just before display and
 * lowered again in OnDestroy.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;

public class ModalPushAlert : UI_Menu
{
	public LocalizedText Message;
	public LocalizedText PreMessage;
	public LocalizedText PostMessage;
	public GameObject Container;

	public static string cachedMessage							= string.Empty;
	public static string cachedPreMessage						= string.Empty;
	public static string cachedPostMessage						= string.Empty;
	public static int cachedPreMessageId						= 0;
	public static int cachedPostMessageId						= 0;
	public static System.Action cachedPressHandler				= null;

	public static List<PushAlertData> delayedMessages			= new List<PushAlertData>();

	public static ModalPushAlert ActiveInstance					= null;

	private bool tapped;

	//////////////////////////////////////////////////

	public static void ShowAlert(string message, System.Action onPressHandler)
	{
		ShowAlert(message, string.Empty, 0, string.Empty, 0, onPressHandler);
	}

	public static void ShowAlert(string message, string preMessage = "", int preMessageLanguage = 0, string postMessage = "", int postMessageLanguage = 0, System.Action onPressHandler = null)
	{
		// A stored "s_ga" preference with any value other than 1 drops the alert entirely: it is
		// neither shown nor queued. With no stored key, alerts go ahead.
		if(PlayerPrefs.HasKey("s_ga") && PlayerPrefs.GetFloat("s_ga") != 1)
			return;

		if(!DisplayUtils.CanDisplayModal())
		{
			// cannot display modal right now, so we will delay it
			if(delayedMessages == null)
				delayedMessages = new List<PushAlertData>();
			// The queued entry keeps every argument so that ShowDelayed can restore the same
			// cached state later.
			delayedMessages.Add(new PushAlertData { 
				Message								= message, 
				PreMessage							= preMessage, 
				PostMessage							= postMessage,
				PreMessageId						= preMessageLanguage,
				PostMessageId						= postMessageLanguage,
				CallbackHandler						= onPressHandler
			});
			// One conditional event is registered for each queued alert, but each run of
			// ShowDelayed shows only the front entry.
			AlertManager.RegisterConditionalEvent(DisplayUtils.CanDisplayModal, ShowDelayed);
			return;
		}
		cachedMessage								= message;
		cachedPreMessage							= preMessage;
		cachedPostMessage							= postMessage;
		cachedPreMessageId							= preMessageLanguage;
		cachedPostMessageId							= postMessageLanguage;
		cachedPressHandler							= onPressHandler;
		DisplayUtils.PopupAlertActive				= true;
		Display("ModalPushAlert");
	}

	private static void ShowDelayed(params object[] obj)
	{
		if(delayedMessages == null || delayedMessages.Count == 0)
			return;
		// Entries are shown oldest first, because Add appends to the end and this takes the first.
		PushAlertData data							= delayedMessages.FirstOrDefault();
		cachedMessage								= data.Message;
		cachedPreMessage							= data.PreMessage;
		cachedPostMessage							= data.PostMessage;
		cachedPreMessageId							= data.PreMessageId;
		cachedPostMessageId							= data.PostMessageId;
		cachedPressHandler							= data.CallbackHandler;
		// This removes the shown entry and also every other queued entry with the same message
		// text, so two queued alerts saying "X" give one display. Events registered for removed
		// entries later find the list shorter or empty and return at the guard above.
		delayedMessages.RemoveAll(i => cachedMessage == i.Message);
		DisplayUtils.PopupAlertActive				= true;
		Display("ModalPushAlert");
	}

	public static void Hide()
	{
		if(ActiveInstance == null)
			return;
		ActiveInstance.Close();
	}

	//////////////////////////////////////////////////

	protected override void Awake ()
	{
		base.Awake ();
		ActiveInstance								= this;
		// Each of the three lines is hidden when its cached string is null or empty. Only the pre
		// and post texts are given a language id.
		if(cachedPreMessage != null && cachedPreMessage.Length > 0)
		{
			PreMessage.SetText(cachedPreMessage, cachedPreMessageId);
		}
		else
		{
			PreMessage.gameObject.SetActive(false);
		}
		if(cachedMessage != null && cachedMessage.Length > 0)
		{
			Message.SetText(cachedMessage);
		}
		else
		{
			Message.gameObject.SetActive(false);
		}
		if(cachedPostMessage != null && cachedPostMessage.Length > 0)
		{
			PostMessage.SetText(cachedPostMessage, cachedPostMessageId);
		}
		else
		{
			PostMessage.gameObject.SetActive(false);
		}
		
		// Both tweens act on the same container. It slides to local Y 0 over 0.2 s, then after a 2
		// s delay slides to -100 over 0.2 s and calls TweenCompleted.
		LeanTween.moveLocalY(Container, 0, 0.2f).setEase(LeanTweenType.easeOutQuad);
		LeanTween.moveLocalY(Container, -100, 0.2f).setEase(LeanTweenType.easeOutQuad).setDelay(2).setOnComplete(TweenCompleted);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		DisplayUtils.PopupAlertActive				= false;
	}

	//////////////////////////////////////////////////
	
	public void OnTapped()
	{
		// Taps are ignored while a battle has started, so the alert then closes only on its timer.
		if(BattleSystem.CurrentBattle != null && BattleSystem.CurrentBattle.BattleStarted)
			return;
		if(cachedPressHandler != null)
			cachedPressHandler();
		Close();
	}

	public void TweenCompleted()
	{
		// The timed close is skipped when the tapped flag is set.
		if(tapped)
			return;
		Close();
	}
}

public class PushAlertData
{
	public string Message;
	public string PreMessage;
	public string PostMessage;
	public int PreMessageId;
	public int PostMessageId;
	public System.Action CallbackHandler;
}
