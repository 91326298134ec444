/*
 * Shows the results screen after a campaign battle. Show puts the results in a static field and
 * opens the UI. Init then resets every animated element, looks up the battle data and starts
 * either the victory or the defeat coroutine. Both coroutines end in ShowTally, which adds the
 * bonus gold, can show a reward chest and dialogue, slides the main panel in and shows the loot.
 * ShowCharacters then fills the three character slots and turns on Continue. Each wait on a
 * dialogue or chest clears sequenceReady and polls it until the NextSequence callback sets it
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

public class BattleResults_Campaign : iManager {
	
	/// <summary>
	/// Hidden in Init and faded in by ShowTally. Its text is the round count and the difficulty
	/// name on two lines.
	/// </summary>
	public UILabel				BattleSummary;
	public UILabel				TroopDetails;
	
	/// <summary>
	/// The currency icon is placed after the number because Init sets StaticFirst to false, and the
	/// number starts at "0".
	/// </summary>
	public iLabel				LootGold;
	public iLabel				LootOrbs;
	public UILabel				BonusAmount;
	
	public UISprite				Flawless;
	public UISprite				Victory;
	public UISprite				Defeat;
	public UISprite				Starburst;
	
	/// <summary>
	/// Star outlines. The matching _Filled sprites below are turned on one by one for each star
	/// earned.
	/// </summary>
	public UISprite 			Star1;
	public UISprite 			Star2;
	public UISprite 			Star3;
	
	public UISprite 			Star1_Filled;
	public UISprite 			Star2_Filled;
	public UISprite 			Star3_Filled;
	
	public UISprite				BonusIcon;
		
	/// <summary>
	/// Copies on the intro panel, animated first by VictorySequence. Their main-panel counterparts
	/// animate later in ShowTally.
	/// </summary>
	public UISprite				Intro_Flawless;
	public UISprite				Intro_Victory;
	public UISprite				Intro_Defeat;
	
	public UISprite				Intro_Star1;
	public UISprite				Intro_Star2;
	public UISprite				Intro_Star3;
	public UISprite				Intro_Star1_Filled;
	public UISprite				Intro_Star2_Filled;
	public UISprite				Intro_Star3_Filled;
	
	/// <summary>
	/// Filled by ShowCharacters from team indices 1, 0 and 2, in that order. Clicking a slot asks
	/// ReviveTroop to revive that character.
	/// </summary>
	public iResultsCharacter	Character1;
	public iResultsCharacter	Character2;
	public iResultsCharacter	Character3;
	
	public GameObject			ContinueButton;
	
	public GameObject 			Main_Panel;
	public GameObject			Main_Panel_Characters;
	public GameObject 			Intro_Panel;

	/// <summary>
	/// Static so that Show can pass the results in before Init runs on the screen instance.
	/// cachedData is looked up again in Init and read by ShowCharacters.
	/// </summary>
	public static BattleResultsModel cachedResults;
	public static BattleDataModel	 cachedData;
	
	/// <summary>
	/// Set in Init from BattleManager.Instance. OnClose passes the close on to it, and
	/// ShowCharacters reads its battle data for the team size.
	/// </summary>
	[HideInInspector]
	public BattleManager		bm;
	
	/// <summary>
	/// Gate between the coroutines and the dialogue or chest callbacks. It is cleared before each
	/// wait, and NextSequence sets it.
	/// </summary>
	private bool				sequenceReady;
	

	/// <summary>
	/// Must run before the UI opens, because Init reads cachedResults.
	/// </summary>
	public static void Show(BattleResultsModel results) {
		
		cachedResults = results;
		DisplayUI("BattleResults_Campaign");
	}

	public override void Init () {
		
		base.Init ();
		
		bm = BattleManager.Instance;	
		
		// With no results, Init returns before any reset, so the screen keeps its authored state
		// and no sequence starts.
		if (cachedResults == null) return;
		
		ContinueButton.SetActive(false);
		
		Character1.Disable();
		Character2.Disable();
		Character3.Disable();
		
		// Parks the main panel two screen heights below centre. ShowTally later tweens it to the
		// origin.
		Main_Panel.transform.localPosition = new Vector3(0,-Screen.height*2,0);
		
		BattleSummary.alpha = 0.0f;
		LootOrbs.Label.alpha = 0.0f;
		LootGold.Label.alpha = 0.0f;
		BonusAmount.alpha = 0.0f;
		BonusIcon.alpha = 0.0f;
		
		// Both loot labels start at "0" with the icon after the number. If the battle has no
		// reward chest, they stay at "0".
		LootOrbs.StaticFirst = false;
		LootGold.StaticFirst = false;
		LootOrbs.StaticText = DisplayUtils.GetCurrencyIcon(CurrencyTypes.ORBS);
		LootGold.StaticText = DisplayUtils.GetCurrencyIcon(CurrencyTypes.GOLD);
		LootOrbs.DynamicText = "0";
		LootGold.DynamicText = "0";
		
		Intro_Victory.alpha = 0.0f;
		Intro_Flawless.alpha = 0.0f;
		Intro_Defeat.alpha = 0.0f;
		
		Victory.alpha = 0.0f;
		Flawless.alpha = 0.0f;
		Defeat.alpha = 0.0f;
		
		Starburst.alpha = 0.0f;
		
		// Every filled star starts hidden so that only the stars earned get shown.
		Intro_Star1_Filled.enabled = false;
		Intro_Star2_Filled.enabled = false;
		Intro_Star3_Filled.enabled = false;
				
		Star1_Filled.enabled = false;
		Star2_Filled.enabled = false;
		Star3_Filled.enabled = false;
		
		// Picked only by the loss count, not by the Victory flag.
		TroopDetails.text = (cachedResults.PlayerLosses.Count > 0) ? "Revive Lost Troops:" : "Flawless Victory!";
		
		// Copies the authored scale, snaps the starburst to scale one, then tweens back over 0.15
		// s to give a pop.
		Vector3 originalScale = new Vector3(Starburst.cachedTransform.localScale.x,Starburst.cachedTransform.localScale.y,Starburst.cachedTransform.localScale.z);	
		Starburst.cachedTransform.localScale = Vector3.one;
		TweenScale.Begin(Starburst.gameObject, 0.15f, originalScale);
		
		cachedData = BattleSystem.GetBattleData(cachedResults.BattleGuid);
		// Without battle data, neither sequence starts. ShowTally and ShowCharacters never run, so
		// Continue stays hidden.
		if (cachedData == null) return;
			
		// Difficulty 2 reads "Heroic" and 3 reads "Champion". Any other value reads "Normal".
		string difficulty = "Normal";
		if (cachedResults.Difficulty == 2) {
			
			difficulty = "Heroic";
			
		} else if (cachedResults.Difficulty == 3) {
			
			difficulty = "Champion";
		
		}
		
		BattleSummary.text = cachedResults.Rounds.ToString() + "\n" + difficulty;
		
		if (cachedResults.Victory) {
			StartCoroutine(VictorySequence());
		} else {
			StartCoroutine(DefeatSequence());
		}
	}
	
	public override void OnClose () {
		
		base.OnClose();
		
        if (bm != null) {
        	bm.OnClose();
        }
    }
	
	/// <summary>
	/// Optional dialogue, then the intro stars and banners, then star filling, then a wait for
	/// input before the tally.
	/// </summary>
	private IEnumerator VictorySequence() {

		sequenceReady = false;
		
		// Certain stored "lmc" values pick a dialogue to show first. Any other value sets
		// sequenceReady at once, so the wait below passes straight through.
		if (PlayerPrefs.GetInt("lmc") == 9)
		{
			Account.ShowDialogue(Account.Dialogues.LordBot_4_Defeated,NextSequence);
			
		}
		else if(PlayerPrefs.GetInt("lmc") == 18)
		{
			Account.ShowDialogue(Account.Dialogues.Big_Chief_4_Defeated,NextSequence);				
		}
		else if(PlayerPrefs.GetInt("lmc") == 55)
		{
			Account.ShowDialogue(Account.Dialogues.Urmuk_4_Defeated,NextSequence);				
		}
		else if(PlayerPrefs.GetInt("lmc") == 34)
		{
			Account.ShowDialogue(Account.Dialogues.Faceless_Knight_4_Defeated,NextSequence);
		}
		else if(PlayerPrefs.GetInt("lmc") == 43)
		{
			Account.ShowDialogue(Account.Dialogues.Banditron_4_Defeated,NextSequence);
		}
		else if(PlayerPrefs.GetInt("lmc") == 52)
		{
			Account.ShowDialogue(Account.Dialogues.KingDragon_4_Defeated,NextSequence);
		}
        else
        {
            sequenceReady = true;
        }
		
		while (!sequenceReady) {
			yield return null;
		}
		
		// Authored scales are saved before they change, because each tween below returns to these
		// values.
		Vector3 cachedScale_Star1 = new Vector3(Intro_Star1.cachedTransform.localScale.x,Intro_Star1.cachedTransform.localScale.y,Intro_Star1.cachedTransform.localScale.z);
		Vector3 cachedScale_Star2 = new Vector3(Intro_Star2.cachedTransform.localScale.x,Intro_Star2.cachedTransform.localScale.y,Intro_Star2.cachedTransform.localScale.z);
		Vector3 cachedScale_Star3 = new Vector3(Intro_Star3.cachedTransform.localScale.x,Intro_Star3.cachedTransform.localScale.y,Intro_Star3.cachedTransform.localScale.z);
		
		Vector3 cachedScale_Intro_Victory = new Vector3(Intro_Victory.cachedTransform.localScale.x,Intro_Victory.cachedTransform.localScale.y,Intro_Victory.cachedTransform.localScale.z);
		Vector3 cachedScale_Intro_Flawless = new Vector3(Intro_Flawless.cachedTransform.localScale.x,Intro_Flawless.cachedTransform.localScale.y,Intro_Flawless.cachedTransform.localScale.z);
		
		Intro_Star1.cachedTransform.localScale = Vector3.one; Intro_Star2.cachedTransform.localScale = Vector3.one; Intro_Star3.cachedTransform.localScale = Vector3.one;
		// Intro_Victory is blown up tenfold, then shrinks back to its saved scale while it fades
		// in.
		Intro_Victory.cachedTransform.localScale *= 10.0f;
		
		yield return new WaitForSeconds(0.15f);
		
		// Each star starts its 0.2 s tween 0.1 s after the one before, so the stars overlap in a
		// cascade.
		TweenScale.Begin(Intro_Star1.gameObject, 0.2f, cachedScale_Star1); yield return new WaitForSeconds(0.1f);
		TweenScale.Begin(Intro_Star2.gameObject, 0.2f, cachedScale_Star2); yield return new WaitForSeconds(0.1f);
		TweenScale.Begin(Intro_Star3.gameObject, 0.2f, cachedScale_Star3); yield return new WaitForSeconds(0.1f);
		
		SoundManager.ExecuteSoundEvent("OnResults");
		TweenAlpha.Begin(Intro_Victory.gameObject, 0.2f, 1.0f);
		TweenScale.Begin(Intro_Victory.gameObject, 0.2f, cachedScale_Intro_Victory);
		
		// The Flawless banner appears only when no troops were lost.
		if (cachedResults.PlayerLosses.Count == 0) {
			
			yield return new WaitForSeconds(0.1f);
			
			SoundManager.ExecuteSoundEvent("OnResults");
			TweenAlpha.Begin(Intro_Flawless.gameObject, 0.2f, 1.0f);
			TweenScale.Begin(Intro_Flawless.gameObject, 0.2f, cachedScale_Intro_Flawless);
			
		}
		
		yield return new WaitForSeconds(0.75f);
		
		// Stars are earned by loss count. Zero losses fills all three, one fills two, two fills
		// one, and three or more fills none. Each star fills its intro copy and its main copy
		// together.
		if (cachedResults.PlayerLosses.Count < 3) {
			SoundManager.ExecuteSoundEvent("OnStar");
			Intro_Star1_Filled.enabled = true;
			Star1_Filled.enabled = true;
			yield return new WaitForSeconds(0.4f);
		}
		
		if (cachedResults.PlayerLosses.Count < 2) {
			SoundManager.ExecuteSoundEvent("OnStar");
			Intro_Star2_Filled.enabled = true;
			Star2_Filled.enabled = true;
			yield return new WaitForSeconds(0.4f);
		}
		
		if (cachedResults.PlayerLosses.Count < 1) {
			SoundManager.ExecuteSoundEvent("OnStar");
			Intro_Star3_Filled.enabled = true;
			Star3_Filled.enabled = true;
			yield return new WaitForSeconds(0.4f);
		}
		
		// Holds the intro on screen until a key or mouse button is pressed.
		while (!Input.anyKey) {
			yield return null;
		}
		
		StartCoroutine(ShowTally());
	}
	
	/// <summary>
	/// A defeat skips the intro panel entirely and clears any filled stars before the tally.
	/// </summary>
	private IEnumerator DefeatSequence() {
		
		Star1_Filled.enabled = false;
		Star2_Filled.enabled = false;
		Star3_Filled.enabled = false;
		
		Intro_Panel.SetActive(false);
		
		yield return new WaitForSeconds(1.25f);
		
		StartCoroutine(ShowTally());
	}
	
	/// <summary>
	/// Adds the bonus gold, then handles the chest and the post-quest dialogue, then reveals the
	/// main panel and its loot in short staggered steps.
	/// </summary>
	private IEnumerator ShowTally() {
		
		// A bonus of zero or less shows "---". The bonus is added to Account.Gold here, once each
		// time ShowTally runs.
		BonusAmount.text = (cachedResults.BonusLoot > 0) ? "+" + cachedResults.BonusLoot.ToString() + DisplayUtils.GetCurrencyIcon(CurrencyTypes.GOLD) : "---";
		Account.Gold += cachedResults.BonusLoot;

		// Slides the intro panel up one screen height, out of view.
		TweenPosition.Begin (Intro_Panel, 0.25f, new Vector3(0.0f,Screen.height,0.0f));
		yield return new WaitForSeconds (0.25f);

		// The chest popup appears only after a victory whose chest exists and is not INVALID. Its
		// close callback, NextSequence, releases the wait.
		if (cachedResults.Victory && cachedResults.RewardChest != null && cachedResults.RewardChest.ChestType != ChestTypes.INVALID) {
			sequenceReady = false;

			TreasureChest chest = cachedResults.RewardChest;
			iChest.Show(chest, false, NextSequence);			
			
			while (!sequenceReady) { yield return null; }
		}
		
		// Post-quest Narration
		sequenceReady = false;
		
		// The same "lmc" values as in VictorySequence pick the after-chest dialogue.
		if (PlayerPrefs.GetInt("lmc") == 9)
		{
			Account.ShowDialogue(Account.Dialogues.LordBot_5_PostChest, NextSequence);
		}
		else if(PlayerPrefs.GetInt("lmc") == 18)
		{
			Account.ShowDialogue(Account.Dialogues.Big_Chief_5_PostChest, NextSequence);
		}
		else if(PlayerPrefs.GetInt("lmc") == 55)
		{
			Account.ShowDialogue(Account.Dialogues.Urmuk_5_PostChest, NextSequence);
		}
		else if(PlayerPrefs.GetInt("lmc") == 34)
		{
			Account.ShowDialogue(Account.Dialogues.Faceless_Knight_5_PostChest, NextSequence);
		}
		else if(PlayerPrefs.GetInt("lmc") == 43)
		{
			Account.ShowDialogue(Account.Dialogues.Banditron_5_PostChest, NextSequence);
		}
		else if(PlayerPrefs.GetInt("lmc") == 52)
		{
			Account.ShowDialogue(Account.Dialogues.KingDragon_5_PostChest,NextSequence);
		}
        else
        {
            sequenceReady = true;
        }
		
		while (!sequenceReady) {
			yield return null;
		}
		
		// Brings the main panel up from where Init parked it.
		TweenPosition.Begin (Main_Panel, 0.25f, Vector3.zero);		
		yield return new WaitForSeconds (0.15f);
		
		if(cachedResults.Victory) {
			
			Vector3 cachedScale_Victory = new Vector3(Victory.cachedTransform.localScale.x,Victory.cachedTransform.localScale.y,Victory.cachedTransform.localScale.z);
			Vector3 cachedScale_Flawless = new Vector3(Flawless.cachedTransform.localScale.x,Flawless.cachedTransform.localScale.y,Flawless.cachedTransform.localScale.z);
			
			// Same trick as the intro banner, but with a fivefold start scale and a 0.25 s tween
			// back.
			Victory.cachedTransform.localScale *= 5.0f;
			
			TweenAlpha.Begin(Victory.gameObject, 0.25f, 1.0f);
			TweenScale.Begin(Victory.gameObject, 0.25f, cachedScale_Victory);
			SoundManager.ExecuteSoundEvent("OnResults");
			
			if (cachedResults.PlayerLosses.Count == 0) {
				
				yield return new WaitForSeconds(0.1f);
				
				SoundManager.ExecuteSoundEvent("OnResults");
				TweenAlpha.Begin(Flawless.gameObject, 0.2f, 1.0f);
				TweenScale.Begin(Flawless.gameObject, 0.2f, cachedScale_Flawless);
				
			}
			
		} else {
			
			Vector3 cachedScale_Defeat = new Vector3(Defeat.cachedTransform.localScale.x,Defeat.cachedTransform.localScale.y,Defeat.cachedTransform.localScale.z);
			
			Defeat.cachedTransform.localScale *= 5.0f;
			
			TweenAlpha.Begin(Defeat.gameObject, 0.25f, 1.0f);
			TweenScale.Begin(Defeat.gameObject, 0.25f, cachedScale_Defeat);
			
		}
		
		yield return new WaitForSeconds(0.15f);
		
		TweenAlpha.Begin(BattleSummary.gameObject, 0.3f, 1.0f);
		
		yield return new WaitForSeconds (0.15f);
		
		TweenAlpha.Begin(LootOrbs.gameObject, 0.3f, 1.0f);
		TweenAlpha.Begin(LootGold.gameObject, 0.3f, 1.0f);
		
		yield return new WaitForSeconds (0.15f);
		
		// Loot counts come from the chest. This runs whenever a chest exists, even if the chest
		// popup above was skipped.
		if (cachedResults.RewardChest != null) {
			LootOrbs.AnimateValue(cachedResults.RewardChest.Orbs);
			LootGold.AnimateValue(cachedResults.RewardChest.Gold);
		}
		
		yield return new WaitForSeconds (0.15f);
		
		// The bonus icon fades only to 30% alpha, so it stays dimmed beside the full-alpha amount.
		TweenAlpha.Begin(BonusIcon.gameObject, 0.3f, 0.3f);
		TweenAlpha.Begin(BonusAmount.gameObject, 0.3f, 1.0f);
		
		yield return new WaitForSeconds (0.15f);
		
		StartCoroutine(ShowCharacters());
	}
	
	/// <summary>
	/// A slot is filled only if the team has a character at that index and the account still owns
	/// it. The 0.25 s pause follows filled slots only.
	/// </summary>
	private IEnumerator ShowCharacters() {
		
		if (cachedData == null) yield break;
		
		int cid = 0;

		if (cachedData.GetPlayerAccount().Team.Characters.Count > 1) {
			
			cid = cachedData.GetPlayerAccount().Team.Characters[1].CharacterID;
			
			if (Account.HasCharacter(cid)) {
				Character1.Set(Account.Characters[cid],cachedResults.PlayerLosses.Contains(cid)); yield return new WaitForSeconds (0.25f);
			}
			
		}
		
		if (cachedData.GetPlayerAccount().Team.Characters.Count > 0) {
			
			cid = cachedData.GetPlayerAccount().Team.Characters[0].CharacterID;
			
			if (Account.HasCharacter(cid)) {
				Character2.Set(Account.Characters[cid],cachedResults.PlayerLosses.Contains(cid)); yield return new WaitForSeconds (0.25f);
			}
			
		}
		
		if (cachedData.GetPlayerAccount().Team.Characters.Count > 2) {
			
			cid = cachedData.GetPlayerAccount().Team.Characters[2].CharacterID;
			
			if (Account.HasCharacter(cid)) {
				Character3.Set(Account.Characters[cid],cachedResults.PlayerLosses.Contains(cid)); yield return new WaitForSeconds (0.25f);
			}
			
		}
		
		yield return new WaitForSeconds (0.25f);
		
		ContinueButton.SetActive(true);

		// narration
		if (cachedResults.PlayerLosses.Count >= bm.CachedBattleData.GetPlayerAccount().Team.Characters.Count)
		{
			TutorialManager.Instance.DefeatedTallyScreen();

			// The counter stops at 3. For example, 1 becomes 2 and triggers DefeatedTallyScreen03.
			// From 3 on, every total loss triggers DefeatedTallyScreen04 again.
			if(TutorialManager.Instance.losses<3)
			{
			TutorialManager.Instance.losses++;
			}
			
			if(TutorialManager.Instance.losses==2)
			{
				TutorialManager.Instance.DefeatedTallyScreen03();
			}
			
			if(TutorialManager.Instance.losses==3)
			{
				TutorialManager.Instance.DefeatedTallyScreen04();
			}
		}
		else if (cachedResults.PlayerLosses.Count > 0)
		{
			TutorialManager.Instance.DeadCharacterTally01();
		}
		
		// mini-store prompt
		
		switch (PlayerPrefs.GetInt("lmc"))
		{
		// Offers depend on the "lmc" value, with GotoBarracks as the callback. The value 55, and
		// any value not listed, shows no offer.
		case 9:
			ModalSpecialOffer_Elite.Show(23,GotoBarracks);
			break;
		case 18:
			ModalSpecialOffer_Elite.Show(43,GotoBarracks);
			break;
		case 55:
			break;
		case 34:
			ModalSpecialOffer_Elite.Show(34,GotoBarracks);
			break;
		case 43:
			ModalSpecialOffer_Elite.Show(24,GotoBarracks);
			break;
		}
	}
	
	/// <summary>
	/// Callback given to dialogues and the chest popup. It releases whichever wait loop is polling
	/// sequenceReady.
	/// </summary>
	private void NextSequence() {
		sequenceReady = true;
	}
	
	/// <summary>
	/// Returns without action unless the slot's character is owned, in PlayerLosses, non-null and
	/// not deployable. The slot is redrawn as not lost only when ReviveCharacter returns true.
	/// </summary>
	private void ReviveTroop( iResultsCharacter node) {

		if (!Account.HasCharacter(node._ID)) {
			return;
		}
		
		if (!cachedResults.PlayerLosses.Contains( node._ID)) {
			return;
		}
		
		CharacterData instance = Account.Characters [node._ID];

		if (instance == null) {
			return;
		}

		if (instance.IsDeployable) {
			return;
		}		
				
		// The revive sound plays before the revive is tried, so it plays even when the revive
		// fails.
		SoundManager.ExecuteSoundEvent("OnRevive");

		
		if (Account.ReviveCharacter (node._ID)) {			
			node.Set (instance, false);			
		}	
	}
	
	private void GotoBarracks() {
		BarracksMenu.Show();
	}
	
	public override void ButtonPressed (iButton button) {
		
		// Only plain iButton presses are handled. Each character case casts the button to
		// iResultsCharacter.
		if (button._CLASS == iManager.iCLASS.iButton) {
			switch (button._TYPE) {
				case "character1": {
					iResultsCharacter node = (iResultsCharacter)button;
					ReviveTroop(node);
					break;
				}
				case "character2": {
					iResultsCharacter node = (iResultsCharacter)button;
					ReviveTroop(node);
					break;
				}
				case "character3": {
					iResultsCharacter node = (iResultsCharacter)button;
					ReviveTroop(node);
					break;
				}
				case "continue": {	
					
					SoundManager.ExecuteSoundEvent("MenuClick");
									
					// Clears the tutorial's in-battle flag before going back to the battle map.
					TutorialManager.InBattle = false;
					BattleMapMenu.Show();

					break;
				}
			}
		}
	}
	
	/// <summary>
	/// A context press acts the same as a normal press.
	/// </summary>
	public override void ButtonContextPressed (iButton button) {
		ButtonPressed(button);
	}	
}
