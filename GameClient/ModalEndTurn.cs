/*
 * Asks the player to confirm ending the turn. Show stores a completion handler and opens the
 * modal; the endTurn button plays a sound, runs that handler and slides the panel out, while the
 * "modal" or cancel buttons call ClickableCharacter.ClickAllOn and close without running it. Hide
 * removes the recorded instance at once, skipping the close animation.
 */
using System;
using UnityEngine;
using System.Collections;

public class ModalEndTurn : iManager
{
	public GameObject Background;
	public GameObject Content;

	private static Action CompletionHandler;
	private static ModalEndTurn ActiveInstance;
	
	private bool isReady = false;
	
	public ModalEndTurn (){}
	
	//#################################################################################################
	//##	Module Functions
	//#################################################################################################
	
	public static void Show (Action completionHandler)
	{
		if (ActiveInstance != null)
			return;
		
		DisplayUI("ModalEndTurn", -5.6f);
		
		// A null handler leaves the previously stored one in place, so that one runs on the next
		// confirm.
		if (completionHandler != null)
			CompletionHandler = completionHandler;
	}
	
	/// <summary>
	/// Does nothing when no instance has been recorded by Init.
	/// </summary>
	public static void Hide()
	{
		if (ActiveInstance != null) {
			RemoveUI (ActiveInstance._mID);
		}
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
		// Cleared first so presses during the close cannot run the handler a second time.
		isReady = false;

		var tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.up * Screen.height * -2;
		tpc.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0f );

		yield return new WaitForSeconds(0.3f);
		
		RemoveUI (_mID);
	}
	
	public override void  ButtonPressed (iButton button)
	{
		if (ActiveInstance != this)
			return;
		
		if (!isReady)
			return;
        
		switch (button._TYPE)
		{

		case "endTurn":
			SoundManager.ExecuteSoundEvent ("Submit");
			// The handler runs before the close animation starts.
			if (CompletionHandler != null)
				CompletionHandler ();
			StartCoroutine(CloseSequence ());
			break;
			
        case "modal":
        case "cancel":
			// Only the cancel paths call this; the endTurn path does not.
			ClickableCharacter.ClickAllOn ();
			SoundManager.ExecuteSoundEvent ("MenuClick");
			StartCoroutine(CloseSequence ());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed (button);
	}
}
