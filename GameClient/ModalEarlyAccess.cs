/*
 * Presents an offer to unlock one character early. Show checks the id against the character
 * metadata, then keeps a CharacterData and the caller's callback in static fields and asks the UI
 * system to build the modal. Init reads those statics to fill the labels, banner and castle icon,
 * reports the offer as presented, and starts the slide-in. Presses are ignored until isReady is
 * set. A successful purchase runs the callback and closes, while the "modal" or "closeButton"
 * buttons report a decline and close.
 */
using System;
using UnityEngine;
using System.Collections;

using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ModalEarlyAccess : iManager
{
	public GameObject Background;
	public GameObject Content;
	public UILabel BattleNow;
	public UILabel UnlocksAt;
	public UILabel PurchaseCost;
	public UILabel CharacterName;
	public UISprite CharacterBanner;
	public UISprite RegionBanner;
	public UISprite CastleIcon;

	/// <summary>
	/// Static so that Show, which has no instance, can hand the character to the instance whose
	/// Init runs later; the last value stays across showings.
	/// </summary>
	private static CharacterData CurrentCharacter;
	private static Action purchaseCompletionCallback;
	
	private bool isReady = false;

	public ModalEarlyAccess(){}

	//#################################################################################################
	//##	Module Functions
	//#################################################################################################
	
	public static void Show(int characterId, Action completionCallback)
    {
        // An unknown id logs and returns before either static is touched, so no modal opens and
        // the callback is not stored.
        if (!GameMetadata.Characters.ContainsKey(characterId))
        {
            DisplayUtils.LogError("ModalEarlyAccess.Init : Invalid Character Id ["+characterId.ToString()+"]");
            return;
        }

        purchaseCompletionCallback = completionCallback;
		// Built at Account.CharacterStartingLevel, while the unlock label uses the starting level
		// read separately from metadata in Init.
		CurrentCharacter = new CharacterData (characterId, Account.CharacterStartingLevel);
		DisplayUI("ModalEarlyAccess", -1.6f);
	}
	
	//#################################################################################################
	//##	Framework Functions
	//#################################################################################################
	
	public override void Init ()
	{
		base.Init();
		
		//--------------
		// Check for problems

		if (CurrentCharacter == null)
		{
			DisplayUtils.LogError ("ModalEarlyAccess.Init : Character is null.");
			RemoveUI (_mID);
			return;
		}

		//--------------
		// Setup thing

        var character = CurrentCharacter.GetMetadata();
        var evolution = CurrentCharacter.GetEvolution();

        ApmetrixCustom.offer(ApmetrixStatic.PRESENTED, "Early_Access_Character", evolution.Name);
        
        DisplayUtils.SetCharacterBanner(CurrentCharacter.CharacterID, 1, CharacterBanner);
		DisplayUtils.SetCastleIcon(character.StartingLevel, CastleIcon);
		
		CharacterName.text = "Unlock " + evolution.Name + "?";
		UnlocksAt.text = "Unlocks at Castle Level " + character.StartingLevel.ToString();
		BattleNow.text = "Battle with " + evolution.Name + " now!";
		PurchaseCost.text = DisplayUtils.GetCurrencyIcon( CurrencyTypes.Gems ) + character.EarlyPurchaseCost.ToString();
		
		//--------------
		// Open things
		
		DisplayUtils.SetUIObjectOpacity (Background, 0);
		// Parks the panel two screen heights above its rest position; OpenSequence slides it from
		// there back to zero.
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
		
		// Set as soon as the slide starts, about 0.2 s after Init, not when it finishes.
		isReady = true;
	}

	private IEnumerator CloseSequence()
	{
		// Cleared first so presses during the roughly 0.5 s close cannot start a second close or
		// purchase.
		isReady = false;

		var tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
		tpc.to = Vector3.up * Screen.height * -2;
		tpc.from = Vector3.zero;
		
		yield return new WaitForSeconds(0.2f);
		
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0f );

		yield return new WaitForSeconds(0.3f);
		
		RemoveUI (_mID);
	}
	
	public override void ButtonPressed (iButton button)
	{
		if (!isReady)
			return;
		
		switch (button._TYPE)
		{
        case "purchase":
            // Only a true result plays the sound, reports acceptance, runs the callback and
            // closes; on false the modal stays open and usable.
            if (Account.EarlyPurchaseCharacter(CurrentCharacter.CharacterID))
            {
#pragma warning disable 0612
                SoundManager.ExecuteSoundEvent("OnPurchase"); 
                
                ApmetrixCustom.offer(ApmetrixStatic.ACCEPTED, "Early_Access_Character", CurrentCharacter.GetName());
#pragma warning restore 0612

                if (purchaseCompletionCallback != null)
                {
                    purchaseCompletionCallback();
                }

                StartCoroutine(CloseSequence());
            }
			break;
        case "modal":
        case "closeButton":
                ApmetrixCustom.offer(ApmetrixStatic.DECLINED, "Early_Access_Character", CurrentCharacter.GetName());
            SoundManager.ExecuteSoundEvent("ModalMenuClick");
            StartCoroutine(CloseSequence());
			break;
		}
	}
	
	public override void ButtonContextPressed (iButton button)
	{
		ButtonPressed (button);
	}
}
