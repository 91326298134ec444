/*
 * Plays the after-battle results screen for an elite tournament match and then returns to the
 * draft menu. Show stores the results in a static field and opens the screen by name. Init then
 * resets every widget, looks up the battle's data and starts either the victory or the defeat
 * coroutine. Both paths end in ShowTally, which may wait on a reward chest popup, reveals the
 * banner and loot, and chains into ShowCharacters. ShowCharacters fills the team slots, plays the
 * rank-up on a win and finally shows the continue button. Show must run before Init because the
 * static fields carry the results between them.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

public class BattleResults_EliteTournament : iManager 
{		
	/// <summary>
	/// Set by Show before the screen opens; Init and the coroutines read it, so it must be non-null
	/// by the time Init runs.
	/// </summary>
	public static BattleResultsModel cachedResults = null;
	/// <summary>
	/// Looked up in Init from the cached results' battle guid; ShowCharacters reads the player's
	/// team from it.
	/// </summary>
	public static BattleDataModel cachedData = null;
	/// <summary>
	/// Captured in Init so that OnClose can forward the close to the battle manager.
	/// </summary>
	[HideInInspector]
	public BattleManager bm;
	
	#region __UI_COMPONENTS__
	public UILabel CurrentRank;
	public UILabel CurrentRankTitle;
	public UISprite CurrentRankIcon;
	
	#region WIN
	public iLabel LootGold;
	public iLabel LootOrbs;
	
	/// <summary>
	/// Intro_ sprites belong to Intro_Panel, which is shown first on a win; the others sit on
	/// Main_Panel for the tally. Init hides each _Filled sprite, and a star earned enables it.
	/// </summary>
	public UISprite
	Flawless,
	Victory,
	Defeat,		
	Starburst,
	Star1,
	Star2,
	Star3,
	Star1_Filled,
	Star2_Filled,
	Star3_Filled,
	
	Intro_Flawless,
	Intro_Victory,
	Intro_Defeat,
	Intro_Star1,
	Intro_Star2,
	Intro_Star3,
	Intro_Star1_Filled,
	Intro_Star2_Filled,
	Intro_Star3_Filled;
	#endregion
	
	public iResultsCharacter
	Character1,
	Character2,
	Character3;
	
	public GameObject
	ContinueButton,
	Main_Panel,
	Main_Panel_Characters,
	Intro_Panel;
	#endregion
	
	/// <summary>
	/// Cleared before the chest popup opens and set by NextSequence when the popup calls back,
	/// which lets ShowTally wait on it.
	/// </summary>
	private bool sequenceReady = false;
	
	public static void Show (BattleResultsModel results)
	{
		cachedResults = results;
		iManager.DisplayUI("BattleResults_EliteTournament");
	}
	
	public override void Init ()
	{
		base.Init();
		
		bm = BattleManager.Instance;
		
		this.ContinueButton.SetActive(false);	
		
		this.Character1.Disable();
		this.Character2.Disable();
		this.Character3.Disable();
		
		// Parks the main panel two screen heights below the view; ShowTally later slides it to the
		// origin.
		this.Main_Panel.transform.localPosition = new Vector3(0, -Screen.height * 2, 00);
		// Loot labels start invisible and at zero; ShowTally fades them in and animates their
		// values.
		this.LootOrbs.Label.alpha = 0;
		this.LootGold.Label.alpha = 0;
		this.LootOrbs.StaticFirst = false;
		this.LootGold.StaticFirst = false;
		this.LootOrbs.StaticText = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Orbs);
		this.LootGold.StaticText = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold);
		this.LootOrbs.DynamicText = "0";
		this.LootGold.DynamicText = "0";
		
		Intro_Victory.alpha = 0;
		Intro_Flawless.alpha = 0;
		Intro_Defeat.alpha = 0;
		Victory.alpha = 0;
		Flawless.alpha = 0;
		Defeat.alpha = 0;
		Starburst.alpha = 0;
		
		Intro_Star1_Filled.enabled = false;
		Intro_Star2_Filled.enabled = false;
		Intro_Star3_Filled.enabled = false;
		Star1_Filled.enabled = false;
		Star2_Filled.enabled = false;
		Star3_Filled.enabled = false;
		
		// Copies the starburst's scene scale, snaps it to unit scale and tweens it back over
		// 0.15s, so it animates into its authored size.
		Vector3 cachedScale_Starburst = new Vector3(Starburst.cachedTransform.localScale.x, Starburst.cachedTransform.localScale.y, Starburst.cachedTransform.localScale.z);
		Starburst.cachedTransform.localScale = Vector3.one;
		TweenScale.Begin(Starburst.gameObject, 0.15f, cachedScale_Starburst);
		
		CurrentRank.text = "Current Rank:";
		// Shows the rank for the victory count before this battle; a win raises it later in
		// ShowCharacters.
		DisplayUtils.SetDraftRankIcon(Account.CurrentDraftVictories, CurrentRankIcon);
		CurrentRankTitle.text = EliteTournament.GetDraftRank(Account.CurrentDraftVictories);
		
		cachedData = BattleSystem.GetBattleData(cachedResults.BattleGuid);
			
		// The sequence is picked once here, and both branches converge on ShowTally.
		if (cachedResults.Victory)
			StartCoroutine(VictorySequence());
		else
			StartCoroutine(DefeatSequence());
	}
	
	public override void OnClose ()
	{
		base.OnClose();
		
		// bm is null if BattleManager.Instance was not set when Init ran.
		if (bm != null)
			bm.OnClose();
	}
	
	#region __VICTORY__
	IEnumerator VictorySequence ()
	{
		// Stores each intro sprite's authored scale so it can be reset and then tweened back to
		// that size.
		Vector3 cachedScale_Star1 = new Vector3(Intro_Star1.cachedTransform.localScale.x, Intro_Star1.cachedTransform.localScale.y, Intro_Star1.cachedTransform.localScale.z);
		Vector3 cachedScale_Star2 = new Vector3(Intro_Star2.cachedTransform.localScale.x, Intro_Star2.cachedTransform.localScale.y, Intro_Star2.cachedTransform.localScale.z);
		Vector3 cachedScale_Star3 = new Vector3(Intro_Star3.cachedTransform.localScale.x, Intro_Star3.cachedTransform.localScale.y, Intro_Star3.cachedTransform.localScale.z);
		Vector3 cachedScale_Intro_Victory = new Vector3(Intro_Victory.cachedTransform.localScale.x, Intro_Victory.cachedTransform.localScale.y, Intro_Victory.cachedTransform.localScale.z);
		Vector3 cachedScale_Intro_Flawless = new Vector3(Intro_Flawless.cachedTransform.localScale.x, Intro_Flawless.cachedTransform.localScale.y, Intro_Flawless.cachedTransform.localScale.z);
		
		Intro_Star1.cachedTransform.localScale = Vector3.one;
		Intro_Star2.cachedTransform.localScale = Vector3.one;
		Intro_Star3.cachedTransform.localScale = Vector3.one;
		// The victory banner starts at ten times its size and shrinks to its stored scale, so it
		// slams in.
		Intro_Victory.cachedTransform.localScale *= 10f;

		// After an initial 0.15s pause, the stars pop in one after another at 0.1s spacing.
		yield return new WaitForSeconds(0.15f); 
		TweenScale.Begin(Intro_Star1.gameObject, 0.2f, cachedScale_Star1);
		
		yield return new WaitForSeconds(0.1f); 
		TweenScale.Begin(Intro_Star2.gameObject, 0.2f, cachedScale_Star2);

		yield return new WaitForSeconds(0.1f); 
		TweenScale.Begin(Intro_Star3.gameObject, 0.2f, cachedScale_Star3);
		
		yield return new WaitForSeconds(0.1f); 
		SoundManager.ExecuteSoundEvent("OnResults");
		TweenAlpha.Begin(Intro_Victory.gameObject, 0.2f, 1f);
		TweenScale.Begin(Intro_Victory.gameObject, 0.2f, cachedScale_Intro_Victory);
		
		// A win with no character lost also shows the flawless banner.
		if (cachedResults.PlayerLosses.Count == 0)
		{
			yield return new WaitForSeconds(0.1f); 
			SoundManager.ExecuteSoundEvent("OnResults");
			TweenAlpha.Begin(Intro_Flawless.gameObject, 0.2f, 1f);
			TweenScale.Begin(Intro_Flawless.gameObject, 0.2f, cachedScale_Intro_Flawless);
		}
		
		yield return new WaitForSeconds(0.75f); 
		
		// The number of stars drops with losses: 0 losses fills all three stars, 1 fills two, 2
		// fills one, and 3 or more fill none. Each filled intro star also lights its twin on the
		// main panel.
		if (cachedResults.PlayerLosses.Count < 3)
		{
			SoundManager.ExecuteSoundEvent("OnStar");
			Intro_Star1_Filled.enabled = true;
			Star1_Filled.enabled = true;
			yield return new WaitForSeconds(0.4f); 
		}
		if (cachedResults.PlayerLosses.Count < 2)
		{
			SoundManager.ExecuteSoundEvent("OnStar");
			Intro_Star2_Filled.enabled = true;
			Star2_Filled.enabled = true;
			yield return new WaitForSeconds(0.4f); 
		}
		if (cachedResults.PlayerLosses.Count < 1)
		{
			SoundManager.ExecuteSoundEvent("OnStar");
			Intro_Star3_Filled.enabled = true;
			Star3_Filled.enabled = true;
			yield return new WaitForSeconds(0.4f); 
		}
		
		// Holds the intro until any key or mouse button is down, checking once per frame.
		while (!Input.anyKey)
			yield return null;
		
		StartCoroutine(ShowTally());
	}
	#endregion
	
	#region __DEFEAT__
	IEnumerator DefeatSequence ()
	{
		// Clears the main-panel stars and skips the intro panel entirely, then pauses before the
		// tally.
		Star1_Filled.enabled = false;
		Star2_Filled.enabled = false;
		Star3_Filled.enabled = false;
		
		Intro_Panel.SetActive(false);
		
		yield return new WaitForSeconds(1.25f);
		
		StartCoroutine(ShowTally());
	}
	#endregion
	
	#region __TALLY__
	IEnumerator ShowTally ()
	{
		// Slides the intro panel up by one screen height, out of view.
		TweenPosition.Begin(Intro_Panel, 0.25f, new Vector3(0, Screen.height, 0));
		yield return new WaitForSeconds(0.25f);
		
		if (cachedResults.Victory)
		{
			// Only a win with an actual chest opens the chest popup. NextSequence is its callback,
			// and the loop polls each frame until that callback fires.
			if (cachedResults.RewardChest != null && cachedResults.RewardChest.ChestType != ChestTypes.None)
			{
				sequenceReady = false;

				TreasureChest chest = cachedResults.RewardChest;
				iChest.Show(chest, false, NextSequence);
				
				while (!sequenceReady)
					yield return null;
			}
		}
		
		// Brings the main panel from its parked position to the centre.
		TweenPosition.Begin(Main_Panel, 0.25f, Vector3.zero);
		yield return new WaitForSeconds(0.15f);
		
		if (cachedResults.Victory)
		{
			Vector3 cachedScale_Victory = new Vector3(Victory.cachedTransform.localScale.x, Victory.cachedTransform.localScale.y, Victory.cachedTransform.localScale.z);
			Vector3 cachedScale_Flawless = new Vector3(Flawless.cachedTransform.localScale.x, Flawless.cachedTransform.localScale.y, Flawless.cachedTransform.localScale.z);
			
			// Main banners start at five times their size and shrink to their stored scale while
			// fading in.
			Victory.cachedTransform.localScale *= 5;
			TweenAlpha.Begin(Victory.gameObject, 0.25f, 1f);
			TweenScale.Begin(Victory.gameObject, 0.25f, cachedScale_Victory);
			SoundManager.ExecuteSoundEvent("OnResults");
			
			if (cachedResults.PlayerLosses.Count == 0)
			{
				yield return new WaitForSeconds(0.10f); 
				SoundManager.ExecuteSoundEvent("OnResults");
				TweenAlpha.Begin(Flawless.gameObject, 0.2f, 1f);
				TweenScale.Begin(Flawless.gameObject, 0.2f, cachedScale_Flawless);
			}
		}
		else
		{
			Vector3 cachedScale_Defeat = new Vector3(Defeat.cachedTransform.localScale.x, Defeat.cachedTransform.localScale.y, Defeat.cachedTransform.localScale.z);
			
			Defeat.cachedTransform.localScale *= 5;
			TweenAlpha.Begin(Defeat.gameObject, 0.25f, 1f);
			TweenScale.Begin(Defeat.gameObject, 0.25f, cachedScale_Defeat);
		}
		
		yield return new WaitForSeconds(0.15f);
		TweenAlpha.Begin(LootOrbs.gameObject, 0.3f, 1f);
		TweenAlpha.Begin(LootGold.gameObject, 0.3f, 1f);
		
		yield return new WaitForSeconds(0.15f);
		// The gold shown adds bonus loot to the chest's gold; for example, 100 chest gold plus 20
		// bonus animates to 120.
		LootOrbs.AnimateValue(cachedResults.RewardChest.Orbs);
		LootGold.AnimateValue(cachedResults.RewardChest.Gold + cachedResults.BonusLoot);
		
		yield return new WaitForSeconds(0.15f);
		StartCoroutine(ShowCharacters());
	}
	#endregion
	
	#region __CHARACTERS__
	IEnumerator ShowCharacters ()
	{
		// Team order maps to slots: the first member fills Character2, the second Character1 and
		// the third Character3. A member listed in PlayerLosses is set as lost, and a slot with no
		// member stays disabled from Init.
		if (cachedData.GetPlayerAccount().Team.Characters.Count > 0)
		{
			BattleCharacterModel c = cachedData.GetPlayerAccount().Team.Characters[0];
			Character2.Set(new CharacterData(c.CharacterID, c.Level, c.Evolution),
				cachedResults.PlayerLosses.Contains(c.CharacterID)); 
			yield return new WaitForSeconds(0.25f);
		}		
		
		if (cachedData.GetPlayerAccount().Team.Characters.Count > 1)
		{
			BattleCharacterModel c = cachedData.GetPlayerAccount().Team.Characters[1];
			Character1.Set(new CharacterData(c.CharacterID, c.Level, c.Evolution),
				cachedResults.PlayerLosses.Contains(c.CharacterID));
		}
		
		if (cachedData.GetPlayerAccount().Team.Characters.Count > 2)
		{
			BattleCharacterModel c = cachedData.GetPlayerAccount().Team.Characters[2];
			Character3.Set(new CharacterData(c.CharacterID, c.Level, c.Evolution),
				cachedResults.PlayerLosses.Contains(c.CharacterID));
		}
		
		if (cachedResults.Victory)
		{
			// On a win, the old rank label, icon and title each shrink to a tenth of their size
			// and fade out in turn.
			TweenScale.Begin(CurrentRank.gameObject, 0.2f, new Vector3(0.1f, 0.1f, 1));
			TweenAlpha.Begin(CurrentRank.gameObject, 0.2f, 0);
			
			yield return new WaitForSeconds(0.1f);
			
			TweenScale.Begin(CurrentRankIcon.gameObject, 0.2f, new Vector3(0.1f, 0.1f, 1f));
			TweenAlpha.Begin(CurrentRankIcon.gameObject, 0.2f, 0f);
			
			yield return new WaitForSeconds(0.1f);
			
			TweenScale.Begin(CurrentRankTitle.gameObject, 0.2f, new Vector3(0.1f, 0.1f, 1f));
			TweenAlpha.Begin(CurrentRankTitle.gameObject, 0.2f, 0f);
			
			yield return new WaitForSeconds(0.2f);

			// Raises the account's draft victory count by one and redraws the rank from the new
			// count.
			Account.CurrentDraftVictories += 1;
			CurrentRank.text = "New Rank!";
			DisplayUtils.SetDraftRankIcon(Account.CurrentDraftVictories, CurrentRankIcon);
			CurrentRankTitle.text = EliteTournament.GetDraftRank(Account.CurrentDraftVictories);
			
			// Begin is given only a duration, and explicit from and to values follow: the label
			// shrinks from 300 to 25 while fading in, the title does the same down to 35, and the
			// icon grows from 1 to 144 with ease-in.
			var ts1 = TweenScale.Begin(CurrentRank.gameObject, 0.2f);
			ts1.to = new Vector3(25, 25, 1);
			ts1.from = new Vector3(300, 300, 1);
			TweenAlpha.Begin(CurrentRank.gameObject, 0.2f, 1);
			
			yield return new WaitForSeconds(0.1f);
			
			var ts3 = TweenScale.Begin(CurrentRankTitle.gameObject, 0.2f);
			ts3.to = new Vector3(35, 35, 1);
			ts3.from = new Vector3(300, 300, 1);
			TweenAlpha.Begin(CurrentRankTitle.gameObject, 0.2f, 1);
			
			yield return new WaitForSeconds(0.2f);
			
			var ts2 = TweenScale.Begin(CurrentRankIcon.gameObject, 0.3f);
			ts2.to = new Vector3(144, 144, 1);
			ts2.from = Vector3.one;
			ts2.method = UITweener.Method.EaseIn;
			var ta2 = TweenAlpha.Begin(CurrentRankIcon.gameObject, 0.3f);
			ta2.to = 1;
			ta2.from = 0;
			ta2.method = UITweener.Method.EaseIn;
			
			yield return new WaitForSeconds(0.3f);
			
			// Both panels share one set of random offsets so they punch and shake together:
			// position jitter within ±0.1, and rotation on x and z within ±5.
			float r1 = MathUtils.GetRandomFloat(-0.1f, 0.1f);
			float r2 = MathUtils.GetRandomFloat(-0.1f, 0.1f);
			float r3 = MathUtils.GetRandomFloat(-5, 5);
			float r4 = MathUtils.GetRandomFloat(-5, 5);
			
			iTween.PunchScale(this.Main_Panel, new Vector3(0.15f, 0.15f, 0), 1);
	     	iTween.ShakePosition(this.Main_Panel, new Vector3(r1, r2, 0), 0.3f);
	     	iTween.ShakeRotation(this.Main_Panel, new Vector3(r3, 0, r4), 0.3f);
			
			iTween.PunchScale(this.Main_Panel_Characters, new Vector3(0.15f, 0.15f, 0), 1);
	     	iTween.ShakePosition(this.Main_Panel_Characters, new Vector3(r1, r2, 0), 0.3f);
	     	iTween.ShakeRotation(this.Main_Panel_Characters, new Vector3(r3, 0, r4), 0.3f);
	     	
			SoundManager.ExecuteSoundEvent("OnStar");
	     	DisplayUtils.LoadUIParticle("WaveBonus_ImpactDust", CurrentRankIcon.cachedTransform);
		}
		
		// The continue button appears last on both paths; ButtonPressed handles its press.
		yield return new WaitForSeconds(0.25f);
		ContinueButton.SetActive(true);
	}
	#endregion
	
	#region _UTILS_
	private void NextSequence ()
	{
		sequenceReady = true;
	}
	#endregion
	
	#region _INPUT_
	public override void ButtonPressed(iButton button)
	{
		// Only iButton-class buttons of type continue act; any other button falls through and does
		// nothing.
		switch(button._CLASS)
		{
			case iCLASS.iButton: 
			switch(button._TYPE)
			{
				case "continue":
				{
					SoundManager.ExecuteSoundEvent("MenuClick");
					// Clears the in-battle tutorial flag before returning to the draft battle
					// menu.
					TutorialManager.InBattle = false;
					DraftBattleMenu.Show();
				} break;
			}
			break;
		}
	}
	
	public override void ButtonContextPressed(iButton button)
	{
		// Context presses behave exactly like ordinary presses.
		ButtonPressed(button);
	}
	#endregion
}
