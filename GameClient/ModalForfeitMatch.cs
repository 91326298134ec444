/*
 * Asks the player to confirm forfeiting the match. Show stores a completion handler and opens the
 * modal; the forfeit button plays a sound, runs that handler and slides the panel out, while the
 * "modal" or cancel buttons call ClickableCharacter.ClickAllOn and close without running it.
 */
using System;
using UnityEngine;
using System.Collections;

public class ModalForfeitMatch : iManager
{
	public GameObject Background;
	public GameObject Content;

	private static Action CompletionHandler;
	private static ModalForfeitMatch ActiveInstance;
	
	private bool isReady = false;
	
	public ModalForfeitMatch (){}
	
	//#################################################################################################
	//##	Module Functions
	//#################################################################################################
	
	public static void Show (Action completionHandler)
	{
		// Ignored while an instance is recorded, so repeated taps do not open a second
		// confirmation.
		if (ActiveInstance != null)
			return;
		
		DisplayUI("ModalForfeitMatch", -5.6f);
		
		// A null handler does not clear the stored one; an earlier handler would run on the next
		// forfeit.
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
		// Starts two screen heights above rest; with a screen 1080 high that is an offset of 2160
		// on the up axis, which OpenSequence tweens back to zero.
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
		// The panel leaves downward, ending two screen heights below rest, opposite to how it
		// entered.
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

		case "forfeit":
			SoundManager.ExecuteSoundEvent ("Submit");
			if (CompletionHandler != null)
				CompletionHandler ();
			StartCoroutine(CloseSequence ());
			break;
            
		case "modal":
        case "cancel":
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
