/*
 * Shows a password change dialog. Show opens it only while no instance is registered and stores
 * the completion handler. Init shows the rules list and slides the content in. Once ready, any
 * button press runs OnPasswordSubmitted, which redraws the rules with the failed one in red. When
 * Account.ChangePassword returns true, the handler runs and the dialog slides out.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalChangePassword : iManager {
	
	// Object References
	public GameObject Background;
	public GameObject Content;
	public UIInput PasswordInput;
	public UIInput PasswordConfirmInput;
	public UILabel Message;
	
	private static Action CompletionHandler;
	
	// Flags
	private static ModalChangePassword ActiveInstance;
	bool isReady;

	public static void Show(Action completionHandler) {
		if(ActiveInstance!=null) {
			return;
		}
		iManager.DisplayUI("ModalChangePassword",-8.6f,false);
		if (completionHandler!=null) {
			CompletionHandler = completionHandler;
		}
	}
	public override void Init()
	{
		base.Init();
		ActiveInstance = this;
		
		Message.text = "- May only contain\n   Letters and Numbers\n- 8 Character Minimum\n- 16 Character Maximum";
		// Set up for open animation
		DisplayUtils.SetUIObjectOpacity(Background,0.0f);
		Content.transform.localPosition = Vector3.up*Screen.height*2;
		
		StartCoroutine(OpenSequence());
	}
	IEnumerator OpenSequence() {
		TweenAlpha.Begin(Background.gameObject,0.25f,0.5f);
		
		yield return new WaitForSeconds(0.2f);
		TweenPosition tpc1 = TweenPosition.Begin(Content,0.3f,Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up*Screen.height*2;

		isReady = true;
	}
	IEnumerator CloseSequence() {
		isReady = false;
		TweenPosition tpc1 = TweenPosition.Begin(Content,0.3f,Vector3.zero);
		tpc1.to = Vector3.up*Screen.height*-2;
		tpc1.from = Vector3.zero;
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(Background.gameObject,0.25f,0.0f);
		yield return new WaitForSeconds(0.3f);
		iManager.RemoveUI(_mID);
	}
	
	/// <summary>
	/// Checks run in order and stop at the first failure: minimum length, maximum length,
	/// characters, then match. "abc" fails the minimum; "abcdefgh!" passes both lengths but fails
	/// the character rule; "abcdefgh" confirmed as "abcdefgi" fails the match.
	/// </summary>
	private void OnPasswordSubmitted() {
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		if(PasswordInput.text.Length<8) {
			// The bracketed hex tags are NGUI label colour codes: [ff6666] turns the failed rule
			// red and [ffffff] switches back to white.
			Message.text = "- May only contain\n   Letters and Numbers\n[ff6666]* 8 Character Minimum[ffffff]" + 
				"\n- 16 Character Maximum";
			return;
		}
		if(PasswordInput.text.Length>16) {
			Message.text = "- May only contain\n   Letters and Numbers\n- 8 Character Minimum" + 
				"\n[ff6666]* 16 Character Maximum";
			return;
		}
		// The whole string must be ASCII letters or digits, so spaces, symbols or accented letters
		// fail.
		if(!Regex.IsMatch(PasswordInput.text,@"^[a-zA-Z0-9]+$")) {
			Message.text = "[ff6666]* May only contain\n   Letters and Numbers[ffffff]" + 
				"\n- 8 Character Minimum" + 
				"\n- 16 Character Maximum"
				;
			return;
		}
		if(PasswordInput.text != PasswordConfirmInput.text) {
			Message.text = "- May only contain\n   Letters and Numbers\n- 8 Character Minimum\n- 16 Character Maximum\n[ff6666]* Inputs don't match.";
			return;
		}
		// If ChangePassword returns false the dialog stays open and the message is unchanged. On
		// success the handler runs before the slide-out starts.
		if (Account.ChangePassword(PasswordInput.text)) {
			if (CompletionHandler!=null) {
				CompletionHandler.Invoke();
			}
			StartCoroutine(CloseSequence());
		}
	}
	
	// Handle Input
	public override void ButtonPressed (iButton button) {
		// Every button submits; the dialog has no separate cancel path.
		if(ActiveInstance!=this) return;
		if(!isReady) return;
		
		OnPasswordSubmitted();
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed(button);
	}
	
} //end script
