/*
 * Collects a friend code and sends a manual friend request for it. Submit ignores an empty field;
 * otherwise OnCodeSubmitted decodes the code. An undecodable or non-positive result shows an alert
 * and leaves the modal open. A valid id sets the request type, sends the request, runs the stored
 * handler and closes. The "modal" and cancel buttons close without sending.
 */
using System;
using System.Collections;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client;

public class ModalEnterFriendCode : iManager
{
	public GameObject Background;
	public GameObject Content;
	public UIInput CodeInput;

	private static Action CompletionHandler;
	private static ModalEnterFriendCode ActiveInstance;
	
	private bool isReady = false;
	
	public ModalEnterFriendCode (){}
	
	//#################################################################################################
	//##	Module Functions
	//#################################################################################################
	
	public static void Show (Action completionHandler)
	{
		if (ActiveInstance != null)
			return;
		
		DisplayUI("ModalEnterFriendCode" , -1.6f);
		
		// A null handler keeps whatever handler an earlier Show stored.
		if (completionHandler != null)
			CompletionHandler = completionHandler;
	}
	
	//#################################################################################################
	//##	Framework Functions
	//#################################################################################################
	
	public override void  Init ()
	{
		base.Init ();
		
		ActiveInstance = this;
		
		DisplayUtils.SetUIObjectOpacity (Background, 0);
		Content.transform.localPosition = Vector3.up * Screen.height * 2;
		StartCoroutine(OpenSequence ());
	}
	
	private IEnumerator OpenSequence()
	{
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0.5f );
		
		yield return new WaitForSeconds(0.2f);
		
		var tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.zero;
		tpc.from = Vector3.up * Screen.height * 2;
		
		isReady = true;
	}

	private IEnumerator CloseSequence()
	{
		isReady = false;

		var tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.up * Screen.height * -2;
		tpc.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0f );

		yield return new WaitForSeconds(0.3f);
		
		RemoveUI (_mID);
	}
	
	public void OnSubmitInput (string text)
	{
	}
	
	void OnCodeSubmitted (string text)
	{

		// Calls with empty text get an alert instead of a decode attempt.
		if (text.Length <= 0) {
			iAlert.ShowAlert("Invalid Friend Code", "You must enter a friend code.", "Okay" );
			return;
		}

		int codeAsInt = 0;

		try
		{
			// The text is lowercased first, so codes typed in any letter case decode the same way.
			codeAsInt = FriendCodes.Decode (text.ToLower ());
		}
		catch {
			DisplayUtils.Log("Friend Code Invalid");
		}

		if (codeAsInt <= 0) {
			iAlert.ShowAlert("Invalid Friend Code", "The code you entered is not a valid Friend Code. Please try again.", "Okay" );
			return;
		}
		
		SoundManager.ExecuteSoundEvent ("ModalMenuClick");
		// Set before SendFriendRequest runs, so the request type is already MANUAL when the
		// request goes out.
		Account.ActiveFriendshipRequestType = Account.FriendRequestTypes.MANUAL;
		Account.SendFriendRequest (codeAsInt);
		
		if (CompletionHandler != null)
			CompletionHandler ();
		
		StartCoroutine(CloseSequence ());
	}
	
	public override void  ButtonPressed (iButton button)
	{
		if (ActiveInstance != this)
			return;
		
		if (!isReady)
			return;

		switch (button._TYPE)
		{
			
		case "submit":
			// An empty field returns silently here: no alert, no sound, and the modal stays open.
			if (CodeInput.text.Length <= 0)
				return;
			OnCodeSubmitted (CodeInput.text);

			break;
		case "modal":
		case "cancel":
			StartCoroutine(CloseSequence ());
			break;

		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed (button);
	}
}
