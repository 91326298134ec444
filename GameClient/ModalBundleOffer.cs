/*
 * Shows a bundle offer modal. Show opens it only while no instance is registered and stores the
 * completion handler; a null handler leaves any earlier one in place. Init registers the instance,
 * records the "mbos" key and slides the content in. "shop" opens ShopMenu and leaves the offer
 * open, while "cancel" slides it out, runs the handler and removes the UI. Hide removes it
 * immediately with no animation and without the handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalBundleOffer : iManager {
	
	// Object References
	public GameObject Background;
	public GameObject Content;
	private static Action CompletionHandler;
	
	// Flags
	private static ModalBundleOffer ActiveInstance;
	bool isReady;

	public static void Show(Action completionHandler) {
		if(ActiveInstance!=null) {
			return;
		}
		iManager.DisplayUI("ModalBundleOffer",-5.6f,false);
		if (completionHandler!=null) {
			CompletionHandler = completionHandler;
		}
	}
	
	public static void Hide() {
		if(ActiveInstance!=null) {
			iManager.RemoveUI(ActiveInstance._mID);
		}
	}
	
	public override void Init()
	{
		base.Init();
		ActiveInstance = this;
		
		// Sets "mbos" to 1 each time the offer opens.
		PlayerPrefs.SetInt("mbos",1);
		
		// Set up for open animation
		DisplayUtils.SetUIObjectOpacity(Background,0.0f);
		Content.transform.localPosition = Vector3.up*Screen.height*2;
		
		StartCoroutine(OpenSequence());
	}
	IEnumerator OpenSequence() {
		TweenAlpha.Begin(Background.gameObject,0.25f,0.7f);
		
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
		// The handler runs after both tweens have played and before the UI is removed.
		if (CompletionHandler!=null) {
			CompletionHandler.Invoke();
		}
		iManager.RemoveUI(_mID);
	}
	
	// Handle Input
	public override void ButtonPressed (iButton button) {
		// Presses are ignored if another instance is registered or the slide-in has not started
		// yet.
		if(ActiveInstance!=this) return;
		if(!isReady) return;
		switch(button._TYPE) {
		case "shop":
			SoundManager.ExecuteSoundEvent("Submit");
			
			ShopMenu.Show();
			break;
		case "cancel":
			SoundManager.ExecuteSoundEvent("MenuClick");
			StartCoroutine(CloseSequence());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed(button);
	}
	
} //end script
