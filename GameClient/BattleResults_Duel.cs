/*
 * Shows the results screen after a duel, following the same steps as the campaign screen but with
 * no stars, loot, chest, bonus or dialogues. Show stores the results, and Init resets the animated
 * elements, finds the battle data and starts the victory or defeat coroutine. Both coroutines end
 * in ShowTally, which reveals the main panel and the result banner, then ShowCharacters fills the
 * character slots and turns on Continue. Character slots ask ReviveTroop to revive lost troops,
 * and Continue goes back to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleResults_Duel : iManager {
	
	public UILabel				BattleSummary;
	public UILabel				TroopDetails;
	
	public UISprite				Flawless;
	public UISprite				Victory;
	public UISprite				Defeat;
	public UISprite				Starburst;
	
	/// <summary>
	/// Intro_DuelLogo is the copy that VictorySequence animates. Only the intro copy is hidden and
	/// tweened in this class.
	/// </summary>
	public UISprite				DuelLogo;
		
	public UISprite				Intro_Flawless;
	public UISprite				Intro_Victory;
	public UISprite				Intro_Defeat;
	
	public UISprite				Intro_DuelLogo;
	
	public iResultsCharacter	Character1;
	public iResultsCharacter	Character2;
	public iResultsCharacter	Character3;
	
	public GameObject			ContinueButton;
	
	public GameObject 			Main_Panel;
	public GameObject			Main_Panel_Characters;
	public GameObject 			Intro_Panel;
	
	/// <summary>
	/// Static so that Show can pass the results in before Init runs on the screen instance.
	/// </summary>
	public static BattleResultsModel cachedResults;
	public static BattleDataModel cachedData;
	
	[HideInInspector]
	public BattleManager		bm;
	
	private bool				sequenceReady;
	
	/// <summary>
	/// Must run before the UI opens, because Init reads cachedResults.
	/// </summary>
	public static void Show(BattleResultsModel results) {
		
		cachedResults = results;
		DisplayUI("BattleResults_Duel");
	}

	public override void Init () {
		
		base.Init ();
		
		bm = BattleManager.Instance;		
				
		// With no results, Init returns before any reset, and no sequence starts.
		if (cachedResults == null) 
			return;
		
		ContinueButton.SetActive(false);
		
		Character1.Disable();
		Character2.Disable();
		Character3.Disable();
		
		// Parks the main panel two screen heights down until ShowTally brings it to the origin.
		Main_Panel.transform.localPosition = new Vector3(0,-Screen.height*2,0);
		
		BattleSummary.alpha = 0.0f;
		
		Intro_DuelLogo.alpha = 0.0f;
		Intro_Victory.alpha = 0.0f;
		Intro_Flawless.alpha = 0.0f;
		Intro_Defeat.alpha = 0.0f;

		Victory.alpha = 0.0f;
		Flawless.alpha = 0.0f;
		Defeat.alpha = 0.0f;
		
		Starburst.alpha = 0.0f;
		
		// Picked only by the loss count, not by the Victory flag.
		TroopDetails.text = (cachedResults.PlayerLosses.Count > 0) ? "Revive Lost Troops:" : "Flawless Victory!";
		
		// Snaps the starburst to scale one, then tweens it back to its authored scale for a pop.
		Vector3 originalScale = new Vector3(Starburst.cachedTransform.localScale.x,Starburst.cachedTransform.localScale.y,Starburst.cachedTransform.localScale.z);	
		Starburst.cachedTransform.localScale = Vector3.one;
		TweenScale.Begin(Starburst.gameObject, 0.15f, originalScale);
		
		cachedData = BattleSystem.GetBattleData(cachedResults.BattleGuid);
		// Without battle data, no sequence runs, so Continue stays hidden.
		if (cachedData == null) return;
			
		// The first line is the round count. The second is the winner's account name: the player's
		// on a victory, the opponent's otherwise.
		BattleSummary.text = cachedResults.Rounds.ToString() + "\n" + ((cachedResults.Victory) ? cachedData.GetPlayerAccount().Name : cachedData.GetOpponentAccount().Name);
		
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
	
	private IEnumerator VictorySequence() {
		
		// Authored scales are saved before they change, because each tween returns to them.
		Vector3 cachedScale_Logo = new Vector3(Intro_DuelLogo.cachedTransform.localScale.x,Intro_DuelLogo.cachedTransform.localScale.y,Intro_DuelLogo.cachedTransform.localScale.z);
		
		Vector3 cachedScale_Intro_Victory = new Vector3(Intro_Victory.cachedTransform.localScale.x,Intro_Victory.cachedTransform.localScale.y,Intro_Victory.cachedTransform.localScale.z);
		Vector3 cachedScale_Intro_Flawless = new Vector3(Intro_Flawless.cachedTransform.localScale.x,Intro_Flawless.cachedTransform.localScale.y,Intro_Flawless.cachedTransform.localScale.z);
		
		Intro_DuelLogo.cachedTransform.localScale = Vector3.one;
		
		// Starts tenfold larger and shrinks back while it fades in, after the logo has popped in.
		Intro_Victory.cachedTransform.localScale *= 10.0f;
		
		yield return new WaitForSeconds(0.15f);
		
		TweenAlpha.Begin(Intro_DuelLogo.gameObject, 0.25f, 1.0f);
		TweenScale.Begin(Intro_DuelLogo.gameObject, 0.25f, cachedScale_Logo);	
		
		yield return new WaitForSeconds(0.25f);
		
		SoundManager.ExecuteSoundEvent("OnResults");
		TweenAlpha.Begin(Intro_Victory.gameObject, 0.25f, 1.0f);
		TweenScale.Begin(Intro_Victory.gameObject, 0.25f, cachedScale_Intro_Victory);
		
		// The Flawless banner appears only when no troops were lost.
		if (cachedResults.PlayerLosses.Count == 0) {
			
			yield return new WaitForSeconds(0.1f);
			
			SoundManager.ExecuteSoundEvent("OnResults");
			TweenAlpha.Begin(Intro_Flawless.gameObject, 0.2f, 1.0f);
			TweenScale.Begin(Intro_Flawless.gameObject, 0.2f, cachedScale_Intro_Flawless);
			
		}
		
		yield return new WaitForSeconds(0.25f);
		
		// Holds the intro until a key or mouse button is pressed.
		while (!Input.anyKey) {
			yield return null;
		}
		
		StartCoroutine(ShowTally());
	}
	
	/// <summary>
	/// A defeat skips the intro panel entirely and reaches the tally after 1.25 s.
	/// </summary>
	private IEnumerator DefeatSequence() {
		
		Intro_Panel.SetActive(false);
		
		yield return new WaitForSeconds(1.25f);
		
		StartCoroutine(ShowTally());
	}
	
	private IEnumerator ShowTally() {
		
		// Both panels move together: the intro panel slides up out of view while the main panel
		// rises to the origin.
		TweenPosition.Begin (Intro_Panel, 0.25f, new Vector3(0.0f,Screen.height,0.0f));
		TweenPosition.Begin (Main_Panel, 0.25f, Vector3.zero);
		
		yield return new WaitForSeconds (0.15f);
		
		if(cachedResults.Victory) {
			
			Vector3 cachedScale_Victory = new Vector3(Victory.cachedTransform.localScale.x,Victory.cachedTransform.localScale.y,Victory.cachedTransform.localScale.z);
			Vector3 cachedScale_Flawless = new Vector3(Flawless.cachedTransform.localScale.x,Flawless.cachedTransform.localScale.y,Flawless.cachedTransform.localScale.z);
			
			// Starts fivefold larger and tweens back to its saved scale while fading in. The
			// defeat branch does the same.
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
		
		StartCoroutine(ShowCharacters());
	}
	
	private IEnumerator ShowCharacters() {
		
		if (cachedData == null) yield break;
		
		int cid = 0;

		// Team index 1 fills Character1, index 0 fills Character2, and index 2 fills Character3. A
		// slot is skipped if the index is out of range or the character is not owned.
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
		
		// Continue appears only after every slot has been handled.
		ContinueButton.SetActive(true);
	}
	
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
				
		// The sound plays before the revive is tried, so it plays even when the revive fails.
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

					// Clears the tutorial's in-battle flag, then goes back to the main menu rather
					// than the battle map.
					TutorialManager.InBattle = false;
					MainMenu.Show();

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
