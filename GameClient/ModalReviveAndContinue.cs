/*
 * Offers to revive and continue a battle for a gem cost. Show stores the cost and the accept and
 * cancel handlers in statics and displays the menu, unless one is already open or the current
 * battle has no data. Awake subscribes to the GameOperations purchase success and failure events,
 * fills the texts by battle type and starts the slide-in. Revive locks input and requests the
 * purchase. Success marks the revive accepted and closes, and AcceptedHandler runs after the exit
 * animation. Failure reopens input. Cancel closes and runs CanceledHandler.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections;
using UnityEngine;
using BattleTypes = TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes;

public class ModalReviveAndContinue : UI_Menu
{
	public LocalizedText Info;
	public LocalizedText Cost;
	public GameObject Gem;
	public GameObject AllianceGem;
	
	public GameObject Background;
	public GameObject Content;
	
	private static int ReviveCost							= 0;
	
	//////////////////////////////////////////////////

	private static System.Action AcceptedHandler			= null;
	private static System.Action CanceledHandler			= null;
	private static ModalReviveAndContinue ActiveInstance	= null;

	private bool isReady;
	private bool accepted;
	
	//////////////////////////////////////////////////
	
	public static void Show(int cost, System.Action acceptedHandler, System.Action canceledHandler)
	{
		if(ActiveInstance != null)
			return;
		// BattleSystem.CurrentBattle is dereferenced here, so it must be set. Only missing
		// BattleData stops the modal.
		if(BattleSystem.CurrentBattle.BattleData == null)
			return;
		
		ReviveCost										= cost;
		AcceptedHandler									= acceptedHandler;
		CanceledHandler									= canceledHandler;
		Display("ModalReviveAndContinue");
	}
	
	public static void Hide()
	{
		if(ActiveInstance != null)
		{
            // Hide runs the cancel handler right away and closes without the exit animation.
            if (CanceledHandler != null)
                CanceledHandler();
			ActiveInstance.Close();
		}
	}
	
	//////////////////////////////////////////////////
	
	protected override void Awake()
	{
		base.Awake();
		// Subscriptions belong to this instance and are removed in OnDestroy.
		GameOperations.OnPurchaseReviveAndContinueSuccess += OnPurchaseReviveAndContinueSuccess;
		GameOperations.OnPurchaseReviveAndContinueFailed += OnPurchaseReviveAndContinueFailed;
		ActiveInstance	= this;
        // Alliance arena and no-tier alliance battles show the alliance gem and text 2477. Every
        // other battle type shows the regular gem and text 2478. Both texts are given the cost as
        // an argument.
        if (BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.ArenaAlliance
            || BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.NoTierAlliance)
		{
            Gem.SetActive(false);
            AllianceGem.SetActive(true);
			Info.SetText(2477, 0, LogCharacters.Gem, ReviveCost);
		}
		else
		{
            Gem.SetActive(true);
            AllianceGem.SetActive(false);
			Info.SetText(2478, 0, LogCharacters.Gem, ReviveCost);
		}
        Cost.SetText(ReviveCost.ToString());
		
		DisplayUtils.SetUIObjectOpacity(Background, 0);
		Content.transform.localPosition					= Vector3.up * (Screen.height * 2);
		
		StartCoroutine(OpenSequence());
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameOperations.OnPurchaseReviveAndContinueSuccess -= OnPurchaseReviveAndContinueSuccess;
		GameOperations.OnPurchaseReviveAndContinueFailed -= OnPurchaseReviveAndContinueFailed;
	}

	//////////////////////////////////////////////////
	
	private IEnumerator OpenSequence()
	{
		isReady											= false;
		// The background fades to half opacity.
		LeanTween.alpha(Background.gameObject, 0.5f, 0.25f);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.3f);
		isReady											= true;
	}
	
	private IEnumerator CloseSequence()
	{
		isReady											= false;
		LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInQuad);
		yield return new WaitForSeconds(0.2f);
		LeanTween.alpha(Background.gameObject, 0f, 0.25f);
		yield return new WaitForSeconds(0.3f);
		
		// The accepted flag picks which single handler runs, after the roughly 0.5 s exit
		// animation.
		if(accepted)
		{
			if(AcceptedHandler != null)
				AcceptedHandler();
		}
		else
		{
			if(CanceledHandler != null)
				CanceledHandler();
		}
		Close();
	}
	
	//////////////////////////////////////////////////
	private void OnPurchaseReviveAndContinueSuccess()
	{
		accepted = true;
		SoundManager.ExecuteSoundEvent("Submit");
		StartCoroutine(CloseSequence());
	}

	private void OnPurchaseReviveAndContinueFailed()
	{
		// Restoring isReady lets the player tap Revive again, or Cancel, after a failed purchase.
		isReady											= true;
		accepted										= false;
		SoundManager.ExecuteSoundEvent("MenuClick");
    }

	public void OnReviveTapped()
	{
		// if this isn't the active modal, do nothing
		if(ActiveInstance != this)
			return;
		
		// if we can't proceed, just do nothing
		if(!isReady)
			return;
		// Clearing isReady here blocks repeat taps and Cancel until the success or failure handler
		// responds.
		isReady = false;

		// The failure handler is passed to the call and is also subscribed to the failure event.
		GameOperations.PurchaseReviveAndContinue(ReviveCost, OnPurchaseReviveAndContinueFailed);
	}
	
	public void OnCancelTapped()
	{
		// if this isn't the active modal, do nothing
		if(ActiveInstance != this)
			return;
		
		// if we can't proceed, just do nothing
		if(!isReady)
			return;
		
		accepted										= false;
		SoundManager.ExecuteSoundEvent("MenuClick");
		StartCoroutine(CloseSequence());
	}
}
