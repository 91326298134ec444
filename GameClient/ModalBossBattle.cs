/*
 * Shows a one-time introduction card for a boss character during battle. Show skips the card and
 * runs the callback at once when a PlayerPrefs key built from the character ID exists. Otherwise
 * it stores the manager and callback in static fields for Init, opens the UI and disables battle
 * buttons. Init writes the key, fills the labels from the manager and starts the slide-in.
 * CloseSequence runs the callback, removes the UI and re-enables the scene's BoxColliders.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalBossBattle : iManager {
	
	// Object References
	public UILabel Name;
	public UILabel Stats;
	public UILabel Flavor;
	public UILabel Level;
	
	public UISprite Banner;
	
	public UISprite BossGraphic;
	
	public UISprite BattleGraphic;
	
	public UISprite Background;
	public GameObject Content1;
	public GameObject Content2;
	
	public GameObject ContinueButton;
	
	private bool closing = false;
	
	/// <summary>
	/// Static so that Init on the instance DisplayUI creates can read what Show was given.
	/// </summary>
	public static CharacterManager manager;
	public static Action cachedCallbackFunction;
	public static void Show(CharacterManager cm, Action callbackFunction) {
		if(cm==null) {
			DisplayUtils.LogError("ModalBossBattle.Show : Character Manager is null.");
			return;
		}
		// The key is "BB_" plus the character ID, for example "BB_42" for ID 42; once it exists
		// the card is skipped.
		if(PlayerPrefs.HasKey("BB_"+cm.CachedCharacter.CharacterID)) {
			if (callbackFunction!=null) callbackFunction.Invoke ();
			return;
		}
		manager = cm;
		cachedCallbackFunction = callbackFunction;
		iManager.DisplayUI("ModalBossBattle",-4.6f,false);
		
		BattleManager.Instance.DisableButtons();
	}
	public override void Init () {
		base.Init();
		closing = false;
		
		// Without a manager the window removes itself at once and the cached callback is not run.
		if(manager==null) {
			DisplayUtils.LogError("ModalBossBattle.Init : CharacterManager(manager) is null.");
			iManager.RemoveUI(_mID);
			return;
		}
		
		this.Background.alpha = 0.0f;
		Content1.transform.localPosition = Vector3.up*Screen.height*2;
		Content2.transform.localPosition = Vector3.up*Screen.height*2;
		
		// The key is written when the card opens, so it counts as seen however the card is closed.
		PlayerPrefs.SetInt("BB_"+manager.CachedCharacter.CharacterID,1);

		Name.text = manager.CachedCharacter.GetName();
		Flavor.text = manager.CachedCharacter.GetEvolutionData().Flavor;
		Level.text = "Level "+manager.CachedCharacter.Level.ToString();
		// Stats are floored for display; a Defense of 12.8 shows as 12.
		Stats.text = DisplayUtils.GetStatIcon(StatTypes.Defense)+" "+Mathf.FloorToInt(manager.Defense).ToString() +"  "+DisplayUtils.GetStatIcon(StatTypes.Offense)+Mathf.FloorToInt(manager.Offense).ToString();

		DisplayUtils.SetCharacterBanner(manager.CachedCharacter.CharacterID,manager.CachedCharacter.Evolution,Banner);
		
		// Enlarges the banner 1.6 times in x and y and leaves z unchanged.
		Banner.cachedTransform.localScale = new Vector3(Banner.cachedTransform.localScale.x*1.6f,Banner.cachedTransform.localScale.y*1.6f,Banner.cachedTransform.localScale.z);

		StartCoroutine(OpenSequence());
	}
	IEnumerator OpenSequence() {
		// Continue stays hidden until 1.7 s after opening (0.2 s plus 1.5 s), so the card cannot
		// be dismissed at once.
		ContinueButton.SetActive(false);
		TweenAlpha.Begin(Background.gameObject,0.25f,1.0f);
		
		yield return new WaitForSeconds(0.2f);
		TweenPosition tpc1 = TweenPosition.Begin(Content1,0.3f,Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.from = Vector3.up*Screen.height*2;
		TweenPosition tpc2 = TweenPosition.Begin(Content2,0.3f,Vector3.zero);
		tpc2.to = Vector3.zero;
		tpc2.from = Vector3.up*Screen.height*2;
		
		yield return new WaitForSeconds(1.5f);
		ContinueButton.SetActive(true);		
	}
	IEnumerator CloseSequence() {
		// The closing flag keeps a second press from starting another close, invoking the callback
		// twice or removing the UI twice.
		if(closing) yield break;
		closing = true;
		TweenPosition tpc1 = TweenPosition.Begin(Content1,0.3f,Vector3.zero);
		tpc1.to = Vector3.up*Screen.height*-2;
		tpc1.from = Vector3.zero;
		TweenPosition tpc2 = TweenPosition.Begin(Content2,0.3f,Vector3.zero);
		tpc2.to = Vector3.up*Screen.height*-2;
		tpc2.from = Vector3.zero;
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(Background.gameObject,0.25f,0.0f);
		yield return new WaitForSeconds(0.3f);
		
		if (cachedCallbackFunction!=null) cachedCallbackFunction.Invoke ();
		
		iManager.RemoveUI(_mID);
		
		// Restores input by enabling every BoxCollider that FindObjectsOfType returns, which
		// covers active objects only.
		BoxCollider[] all = GameObject.FindObjectsOfType(typeof(BoxCollider)) as BoxCollider[];
		foreach (BoxCollider bc in all) {
			if(bc!=null) {
				bc.enabled = true;
			}
		}
	}
	
	public override void ButtonPressed (iButton button) {
		// No ready check here, so the click sound plays for any button; "continue" and "modal"
		// both close.
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		
		switch(button._TYPE) {
		case "continue":
			StartCoroutine(CloseSequence());
			break;
		case "modal":
			StartCoroutine(CloseSequence());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed(button);
	}
	
} //end script. 
