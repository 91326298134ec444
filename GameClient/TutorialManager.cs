/*
 * Drives one-time tutorial slides from gameplay triggers and records in the player's profile which
 * ones have been seen. Game code calls a raise method such as FirstLaunch or Tally_Gold, which
 * invokes the matching TutorialAction delegate. Init decides which TM_ handlers are attached to
 * those delegates, and each handler starts the DisplaySlide coroutine for its TutorialEvent.
 * DisplaySlide tests and sets the event's bit in an integer profile item, "tut0" for events below
 * 32 and "tut1" for the rest, then finds the matching Slide in Slides and shows it after the
 * slide's delay, optionally slowing game time. The manager is created from a prefab the first time
 * Instance is read, which also runs Init, and static helpers shake the highlighted tutorial button
 * through iTween.
 */
using UnityEngine;
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Parameterless signature shared by every On... delegate field below and by every TM_ handler
	/// attached to them.
	/// </summary>
	public delegate void TutorialAction();
	public delegate void ButtonPressed(iButton button);

	/// <summary>
	/// Static flags shared by the whole process; ResetToBeginning and CleanUp leave them as they
	/// are.
	/// </summary>
	public static bool InBattle = false;
	public static bool InMapMenu = false;
	public static bool InTallyScreen = false;
	public static bool InBarracksMenu = false;
	public static int BattlesFought = 0;

	/// <summary>
	/// Backing field for Instance; it stays null until the first read of Instance builds the
	/// manager from the prefab.
	/// </summary>
	private static TutorialManager instance;

	/// <summary>
	/// Read at call time: when true, Init skips the scripted sequence and both DisplaySlide
	/// overloads return without showing anything, so setting it after Init still blocks new slides.
	/// </summary>
	public static bool DisableTutorials = false;
	public static TutorialManager Instance
	{
		get
		{
			// Lazy creation: the loaded prefab must carry a TutorialManager component, otherwise
			// GetComponent yields null and the Init call below throws.
			if (instance == null)
			{
				GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/TutorialManager") );
				instance = (TutorialManager)go.GetComponent(typeof(TutorialManager));
				// Init runs before the getter returns, so a caller's first raise method already
				// finds the handlers attached.
				instance.Init();
			}
			return instance;
		}
	}

	[HideInInspector]
	public Slide CurrentSlide;

	[HideInInspector]
	public TutorialEvent CurrentEvent;

	[HideInInspector]
	public int levelups = 0;

	[HideInInspector]
	public int deadChar = 0;

	[HideInInspector]
	public bool SequenceTutOver = false;

	[HideInInspector]
	public int losses = 0;

	[HideInInspector]
	public bool teamSelected = false;

	/// <summary>
	/// Set to true by TM_OnBattleHUD_ThirdBattle_Guardian before its slide is requested.
	/// </summary>
	[HideInInspector]
	public bool traitHappened = false;

	/// <summary>
	/// Searched by DisplaySlide for a slide whose StartingEvent equals the event; null entries are
	/// skipped and, when several match, the last one in the list wins.
	/// </summary>
	public List<Slide> Slides = new List<Slide> ();

	/// <summary>
	/// Static, so Init's body runs at most once per process no matter how many managers are
	/// created.
	/// </summary>
	public static bool Initialized = false;

	/// <summary>
	/// Set back to true by MakeClickable.
	/// </summary>
	public bool clickable = true;

	/// <summary>
	/// One delegate per tutorial trigger; the raise method with the same name minus "On" invokes
	/// it, and Init chooses which TM_ handler, if any, is attached.
	/// </summary>
	public TutorialAction OnFirstLaunch;
	public TutorialAction OnSetDisplayName;
	public TutorialAction OnFirstBattleMap;
	public TutorialAction OnFirstMissionBriefing;
	public TutorialAction OnMissionBriefingCharacterNodeSelected;
	public TutorialAction OnMissionBriefingBeginTraining;
	public TutorialAction OnMissionBriefingFinishTraining;
	public TutorialAction OnMissionBriefingSelect;
	public TutorialAction OnBattleHUD_LaunchFirstBattle;
	public TutorialAction OnBattleHUD_BattleText;
	public TutorialAction OnBattleHUD_Attack1Complete;
	public TutorialAction OnTally_TreasureChestShow;
	public TutorialAction OnTally_Gold;
	public TutorialAction OnTally_Orbs;
	public TutorialAction OnSecondBattleMap;
	public TutorialAction OnMissionBriefing02_01;
	public TutorialAction OnBattleHUD_LaunchSecondBattle;
	public TutorialAction OnBattleHUD_SecondBattle_CharacterSelected;
	public TutorialAction OnBattleHUD_SecondBattle_AbilityClicked;
	public TutorialAction OnBattleHUD_SecondBattle_OpponentSelected;
	public TutorialAction OnBattleHUD_SecondBattle_AbilitySelected;
	public TutorialAction OnThirdBattleMap;
	public TutorialAction OnBarracks_MenuOpened;
	public TutorialAction OnBarracks_LevelUpCharacter;
	public TutorialAction OnMissionBriefing03_01;
	public TutorialAction OnMissionBriefing_BattleBoostModalLoaded;
	public TutorialAction OnBattleHUD_ThirdBattle_Guardian;
	public TutorialAction OnBattleHUD_ThirdBattle_Traits;
	public TutorialAction OnBattleHUD_ThirdBattle_TappedTrait;
	public TutorialAction OnBattleHUD_ThirdBattle_StatusEffectApplied;
	public TutorialAction OnBattleHUD_ThirdBattle_TappedStatusEffect;
	public TutorialAction OnReturnFromShop;
	public TutorialAction OnSkippedRegistration;
	public TutorialAction OnSubmittedRegistration;
	public TutorialAction OnTally_Gems;
	public TutorialAction OnTally_Crafting;
	public TutorialAction OnDeadCharacterTally01;
	public TutorialAction OnDefeatedTallyScreen;
	public TutorialAction OnEnterWorkshop;
	public TutorialAction OnEnterShop;
	public TutorialAction OnShopMenu_BattleFlagsOpen;
	public TutorialAction OnShopMenu_BattleFlagsFlagPurchased;
	public TutorialAction OnWorldMap;
	public TutorialAction OnArenaMenu;
	public TutorialAction OnFriendAdded;
	public TutorialAction OnItemsCollected;
	public TutorialAction OnEquipmentTabOpened;
	public TutorialAction OnDefeatedTallyScreen03;
	public TutorialAction OnDefeatedTallyScreen04;
	public TutorialAction OnCompleteTeamSelection;
	public TutorialAction OnTraitHappened;
	public TutorialAction OnGoldCapReached;

	public ButtonPressed TutorialButtonPressed;

	/// <summary>
	/// Picks the profile key that holds an event's bit: event numbers 0 to 31 go to "tut0" and 32
	/// and above to "tut1", so 5 gives "tut0" and 35 gives "tut1".
	/// </summary>
	public string GetTutorialPrefString(int te)
	{
		string tutString = "tut";
		
		//find out which player pref to load from. Multiple BitFlags fit in the 32bit playerpref.
		if(te >= 32)
		{
			//we're Tut1
			tutString += "1";
			te -= 32;//have to remove the overflow from the result received from the non-base AND operation
		}
		else
		{
			//we're Tut0
			tutString += "0";
		}
		return tutString;
	}

	/// <summary>
	/// Reports whether the event's bit is set in its profile item; an account without the item
	/// counts as not having passed the event.
	/// </summary>
	public bool TutorialEventPassed(TutorialEvent te)
	{
		int _te = (int)te;
		
		string tutString = GetTutorialPrefString(_te);
		
		//check if event is passed
		if ( Account.HasProfileItem(tutString) )
		{
			string prefString = Account.GetProfileItem(tutString);
			// int.Parse throws if the stored text is not a whole number, so the tut0 and tut1
			// items must only ever hold values written by this class.
			int prefs = int.Parse(prefString);
			
			// C# uses only the low five bits of an int shift count, so the bit tested is the event
			// number mod 32: event 35 checks bit 3 (value 8) of "tut1".
			return ((prefs & (1 << _te)) != 0);				
		}
		return false;
	}
	
	/// <summary>
	/// Attaches handlers in two groups: event-driven ones for any event not yet seen, then the
	/// scripted first-play sequence, which is attached only when the account has not started it
	/// before and tutorials are enabled.
	/// </summary>
	public void Init()
	{
		// Later calls, including from a new manager, return here once the flag is set.
		if (Initialized) return;
		Initialized = true;

		// These handlers are attached for each event whose bit is still clear even when the
		// scripted sequence is over, so first-time slides for later features can still appear.
		if (!TutorialEventPassed(TutorialEvent.OnDeadCharacterTally01)) OnDeadCharacterTally01 += new TutorialAction (TM_OnDeadCharacterTally01);
		if (!TutorialEventPassed(TutorialEvent.OnDefeatedTallyScreen)) OnDefeatedTallyScreen += new TutorialAction (TM_OnDefeatedTallyScreen);
		if (!TutorialEventPassed(TutorialEvent.OnEnterWorkshop)) OnEnterWorkshop += new TutorialAction (TM_OnEnterWorkshop);
		if (!TutorialEventPassed(TutorialEvent.OnReturnFromShop)) OnReturnFromShop += new TutorialAction (TM_OnReturnFromShop);
		if (!TutorialEventPassed(TutorialEvent.OnTally_Gold)) OnTally_Gold += new TutorialAction (TM_OnTally_Gold);
		if (!TutorialEventPassed(TutorialEvent.OnTally_Orbs)) OnTally_Orbs += new TutorialAction (TM_OnTally_Orbs);
		if (!TutorialEventPassed(TutorialEvent.OnTally_Gems)) OnTally_Gems += new TutorialAction (TM_OnTally_Gems);
		if (!TutorialEventPassed(TutorialEvent.OnBarracks_MenuOpened)) OnBarracks_MenuOpened += new TutorialAction (TM_OnBarracks_MenuOpened);
		if (!TutorialEventPassed(TutorialEvent.OnBarracks_LevelUpCharacter)) OnBarracks_LevelUpCharacter += new TutorialAction (TM_OnBarracks_LevelUpCharacter);
		if (!TutorialEventPassed(TutorialEvent.OnShopMenu_BattleFlagsOpen)) OnShopMenu_BattleFlagsOpen += new TutorialAction (TM_OnShopMenu_BattleFlagsOpen);
		if (!TutorialEventPassed(TutorialEvent.OnShopMenu_BattleFlagsFlagPurchased)) OnShopMenu_BattleFlagsFlagPurchased += new TutorialAction (TM_OnShopMenu_BattleFlagsFlagPurchased);
		if (!TutorialEventPassed(TutorialEvent.OnArenaMenu)) OnArenaMenu += new TutorialAction (TM_OnArenaMenu);
		if (!TutorialEventPassed(TutorialEvent.OnFriendAdded)) OnFriendAdded += new TutorialAction (TM_OnFriendAdded);
		if (!TutorialEventPassed(TutorialEvent.OnItemsCollected)) OnItemsCollected += new TutorialAction (TM_OnItemsCollected);
		if (!TutorialEventPassed(TutorialEvent.OnEquipmentTabOpened)) OnEquipmentTabOpened += new TutorialAction (TM_OnEquipmentTabOpened);
		if (!TutorialEventPassed(TutorialEvent.OnDefeatedTallyScreen03)) OnDefeatedTallyScreen03 += new TutorialAction (TM_OnDefeatedTallyScreen03);
		if (!TutorialEventPassed(TutorialEvent.OnDefeatedTallyScreen04)) OnDefeatedTallyScreen04 += new TutorialAction (TM_OnDefeatedTallyScreen04);
		if (!TutorialEventPassed(TutorialEvent.OnTraitHappened)) OnTraitHappened += new TutorialAction (TM_OnTraitHappened);
		if (!TutorialEventPassed(TutorialEvent.OnGoldCapReached)) OnGoldCapReached += new TutorialAction (TM_OnGoldCapReached);
		
		// An account whose "tutOver" item is "true" has already been through this point, so the
		// sequence handlers are not attached and SequenceTutOver marks it finished.
		if(Account.HasProfileItem("tutOver") && (Account.GetProfileItem("tutOver") == "true"))
		{
			Debug.LogWarning("Account Has Profile Item ["+(Account.HasProfileItem("tutOver").ToString())+"]");
			SequenceTutOver = true;
			return;
		}
		
		if(DisableTutorials)
		{
			SequenceTutOver = true;
			return;
		}
		
		
		// The flag is written before the sequence plays, so a player who quits midway skips the
		// scripted sequence at the next Init; ResetToBeginning writes "false" to allow it again.
		Account.AddOrUpdateProfileItem("tutOver", "true");
		
		//switched to event driven function calls
		OnFirstLaunch += new TutorialAction (TM_OnFirstLaunch);
		
		OnFirstBattleMap += new TutorialAction (TM_OnFirstBattleMap);
		
		OnFirstMissionBriefing += new TutorialAction (TM_OnFirstMissionBriefing);
		OnMissionBriefingCharacterNodeSelected += new TutorialAction (TM_OnMissionBriefingCharacterNodeSelected);
		OnMissionBriefingBeginTraining += new TutorialAction (TM_OnMissionBriefingBeginTraining);
		OnMissionBriefingFinishTraining += new TutorialAction (TM_OnMissionBriefingFinishTraining);
		OnMissionBriefingSelect += new TutorialAction (TM_OnMissionBriefingSelect);
		
		OnBattleHUD_LaunchFirstBattle += new TutorialAction (TM_OnBattleHUD_LaunchFirstBattle);
		OnBattleHUD_BattleText += new TutorialAction (TM_OnBattleHUD_BattleText);
		OnBattleHUD_Attack1Complete += new TutorialAction (TM_OnBattleHUD_Attack1Complete);
		OnTally_TreasureChestShow += new TutorialAction (TM_OnTally_TreasureChestShow);
		OnTally_Crafting += new TutorialAction (TM_OnTally_Crafting);
		OnSecondBattleMap += new TutorialAction (TM_OnSecondBattleMap);
		OnThirdBattleMap += new TutorialAction (TM_OnThirdBattleMap);
		
		OnBattleHUD_LaunchSecondBattle += new TutorialAction (TM_OnBattleHUD_LaunchSecondBattle);
		OnMissionBriefing02_01 += new TutorialAction (TM_OnMissionBriefing02_01);
		OnMissionBriefing03_01 += new TutorialAction (TM_OnMissionBriefing03_01);
		OnBattleHUD_SecondBattle_AbilitySelected += new TutorialAction (TM_OnBattleHUD_SecondBattle_AbilitySelected);
		OnBattleHUD_SecondBattle_CharacterSelected += new TutorialAction (TM_OnBattleHUD_SecondBattle_CharacterSelected);
		OnBattleHUD_SecondBattle_OpponentSelected += new TutorialAction (TM_OnBattleHUD_SecondBattle_OpponentSelected);
		OnBattleHUD_SecondBattle_AbilityClicked += new TutorialAction (TM_OnBattleHUD_SecondBattle_AbilityClicked);
		
		OnBattleHUD_ThirdBattle_Guardian += new TutorialAction (TM_OnBattleHUD_ThirdBattle_Guardian);
		OnBattleHUD_ThirdBattle_Traits += new TutorialAction (TM_OnBattleHUD_ThirdBattle_Traits);
		OnBattleHUD_ThirdBattle_TappedTrait += new TutorialAction (TM_OnBattleHUD_ThirdBattle_TappedTrait);
		OnBattleHUD_ThirdBattle_StatusEffectApplied += new TutorialAction (TM_OnBattleHUD_ThirdBattle_StatusEffectApplied);
		OnBattleHUD_ThirdBattle_TappedStatusEffect += new TutorialAction (TM_OnBattleHUD_ThirdBattle_TappedStatusEffect);
		
		OnMissionBriefing_BattleBoostModalLoaded += new TutorialAction (TM_OnMissionBriefing_BattleBoostModalLoaded);

		OnSkippedRegistration += new TutorialAction (TM_OnSkippedRegistration);
		OnSubmittedRegistration += new TutorialAction (TM_OnSubmittedRegistration);
		OnSetDisplayName += new TutorialAction (TM_OnSetDisplayName);
		
		OnWorldMap += new TutorialAction (TM_OnWorldMap);
		OnCompleteTeamSelection += new TutorialAction (TM_OnCompleteTeamSelection);
	}

	//---------------------------------------------------------------
	//--Show Slide Events--------------------------------------------
	//---------------------------------------------------------------
	public IEnumerator DelayShowTutorial(float delay)
	{	
		// WaitForSeconds counts scaled time, so if timeScale is still 0.01 from a pausing slide, a
		// 1 second delay lasts about 100 real seconds.
		yield return new WaitForSeconds(delay);
		// The slide may have been replaced or cleared during the wait; only a null slide cancels
		// the show.
		if (CurrentSlide == null)
			yield break;
		
		TutorialUI.ShowTutorial(CurrentSlide);
		
		if (CurrentSlide.PauseGame)
		{
			// Time is slowed to 0.01 rather than stopped, and SoundManager is told to follow the
			// time scale; this method never restores normal speed.
			Time.timeScale = 0.01f;
			SoundManager.MatchTimeScale(true);
		}
	}
	
	/// <summary>
	/// Coroutine started by every TM_ handler: it shows the slide for an event once per account by
	/// testing and setting the event's profile bit, unless tutorials are disabled or a sandbox
	/// battle is running.
	/// </summary>
	public IEnumerator DisplaySlide(TutorialEvent te)
	{
		if (DisableTutorials)
			yield break;
		
		// Sandbox battles neither show nor record tutorial events.
		if(BattleManager.Instance != null && BattleManager.Instance.isSandboxBattle)
			yield break;

		// The open slide is closed before the bit check, so even an event that was already seen
		// closes whatever tutorial is on screen.
		TutorialUI.CloseTutorial(true);
		
		// The profile bit is read only after this short wait, not when the handler fired.
		yield return new WaitForSeconds(0.1f);
		
		int _te = (int)te;
		string tutString = GetTutorialPrefString(_te);
		
		//check if event is passed
		bool hasProfItem = false;
		int prefs = 0;
		if ( Account.HasProfileItem(tutString) )
		{
			string prefString = Account.GetProfileItem(tutString);
			prefs = int.Parse(prefString);
			// Same mod-32 bit test as TutorialEventPassed.
			hasProfItem = ((prefs & (1 << _te)) != 0);			
		}
		else
		{
			hasProfItem = false;
		}
		
		if (!hasProfItem)
		{
			// Records the event before any slide is looked up, so an event with no matching Slide
			// is still marked seen and will not show for this account later.
			CurrentEvent = te;
			// Explicit mod 32 selects the bit within the key: event 33 on a "tut1" of "0" stores
			// "2"; event 31 sets the sign bit and stores a negative number, which int.Parse reads
			// back unchanged.
			prefs |= 1 << (_te & 31);
			Account.AddOrUpdateProfileItem(tutString, prefs.ToString() );
			
			CurrentSlide = null;		
			// No break: every slide is checked and the last match is kept.
			foreach (Slide s in Slides)
			{
				if (s != null)
				{
					if (s.StartingEvent == te)
						CurrentSlide = s;
				}
			}
			
			// With no match nothing is shown, and because CurrentSlide is now null, a pending
			// DelayShowTutorial from an earlier call also cancels.
			if (CurrentSlide != null)
			{
				StartCoroutine(DelayShowTutorial(CurrentSlide.Delay));
			}			
		}
	}
	
	/// <summary>
	/// Shows a given slide directly: no profile bit is read or written, CurrentEvent is unchanged
	/// and the open slide is not closed first; passing null clears CurrentSlide, which cancels any
	/// pending delayed show.
	/// </summary>
	public void DisplaySlide(Slide s)
	{
		if (DisableTutorials)
			return;
		
		if(BattleManager.Instance != null && BattleManager.Instance.isSandboxBattle)
			return;
		
		CurrentSlide = s;
		
		if (CurrentSlide != null)
		{
			StartCoroutine(DelayShowTutorial(CurrentSlide.Delay));
		}
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	
	public static void ResetToBeginning()
	{
		// Clears every event bit; only keys that already exist are rewritten, because a missing
		// key already reads as all clear. This call does not run Init, so handler subscriptions
		// stay as they are.
		if( Account.HasProfileItem("tut0") )
			Account.AddOrUpdateProfileItem("tut0", "0");
		if( Account.HasProfileItem("tut1") )
			Account.AddOrUpdateProfileItem("tut1", "0");
		// "false" lets a later Init that runs its body attach the scripted sequence again.
		Account.AddOrUpdateProfileItem("tutOver", "false");
		// Reading Instance here creates the manager if it does not exist yet.
		Instance.SequenceTutOver = false;
	}
	
	/// <summary>
	/// Clears one event's bit so its slide can show again the next time DisplaySlide runs for it;
	/// the profile is written only when the bit was set. The trigger reaches DisplaySlide only if
	/// Init attached that event's handler.
	/// </summary>
	public void TurnOffTutorialEvent(TutorialEvent te)
	{
		string tutString = GetTutorialPrefString((int)te);
	
		//check if event is passed
		bool hasProfItem = false;
		int prefs = 0;
		int _te = (int)te;
		if ( Account.HasProfileItem(tutString) )
		{
			string prefString = Account.GetProfileItem(tutString);
			prefs = int.Parse(prefString);
			hasProfItem = ((prefs & (1 << _te)) != 0);			
		}
		else
		{
			hasProfItem = false;
		}
		
		if (hasProfItem)
		{			
			// Masks out the event's bit: event 3 on a stored "15" leaves 15 & ~8 = 7.
			prefs &= ~(1 << (_te & 31));//turn the bit off via a complex bit operation
			Account.AddOrUpdateProfileItem(tutString, prefs.ToString() );
		}
	}

	/// <summary>
	/// Marks one event as seen without showing anything; the profile is written only when the bit
	/// was clear, so event 0 on a stored "0" becomes "1".
	/// </summary>
	public void TurnOnTutorialEvent(TutorialEvent te)
	{
		string tutString = GetTutorialPrefString((int)te);
		
		//check if event is passed
		bool hasProfItem = false;
		int prefs = 0;
		int _te = (int)te;
		if ( Account.HasProfileItem(tutString) )
		{
			string prefString = Account.GetProfileItem(tutString);
			prefs = int.Parse(prefString);
			hasProfItem = ((prefs & (1 << _te)) != 0);			
		}
		else
		{
			hasProfItem = false;
		}
		
		if (!hasProfItem)
		{			
			prefs |= 1 << (_te & 31);
			Account.AddOrUpdateProfileItem(tutString, prefs.ToString() );
		}
	}
	
	/// <summary>
	/// Clears all events and sets "tutOver" to "false", then marks first launch and world map as
	/// seen, so those two slides are skipped while the rest can show again.
	/// </summary>
	public static void SetToTeamSelection()
	{
		ResetToBeginning();
		Instance.TurnOnTutorialEvent(TutorialEvent.OnFirstLaunch);
		Instance.TurnOnTutorialEvent(TutorialEvent.OnWorldMap);
	}
	
	/// <summary>
	/// Unity calls this when the manager's GameObject is destroyed; it detaches the handlers
	/// through CleanUp.
	/// </summary>
	public void OnDestroy()
	{
		CleanUp();
	}
	
	/// <summary>
	/// Removing a handler that was never attached leaves the delegate unchanged, so this can run
	/// whether or not Init attached the scripted sequence. The instance field and Initialized are
	/// not reset here.
	/// </summary>
	public void CleanUp()
	{
		OnFirstLaunch -= new TutorialAction (TM_OnFirstLaunch);
		
		OnFirstBattleMap -= new TutorialAction (TM_OnFirstBattleMap);
		
		OnFirstMissionBriefing -= new TutorialAction (TM_OnFirstMissionBriefing);
		OnMissionBriefingCharacterNodeSelected -= new TutorialAction (TM_OnMissionBriefingCharacterNodeSelected);
		OnMissionBriefingBeginTraining -= new TutorialAction (TM_OnMissionBriefingBeginTraining);
		OnMissionBriefingFinishTraining -= new TutorialAction (TM_OnMissionBriefingFinishTraining);
		OnMissionBriefingSelect -= new TutorialAction (TM_OnMissionBriefingSelect);
		
		OnBattleHUD_LaunchFirstBattle -= new TutorialAction (TM_OnBattleHUD_LaunchFirstBattle);
		OnBattleHUD_BattleText -= new TutorialAction (TM_OnBattleHUD_BattleText);
		OnBattleHUD_Attack1Complete -= new TutorialAction (TM_OnBattleHUD_Attack1Complete);
		OnTally_TreasureChestShow -= new TutorialAction (TM_OnTally_TreasureChestShow);
		OnTally_Crafting -= new TutorialAction (TM_OnTally_Crafting);
		OnSecondBattleMap -= new TutorialAction (TM_OnSecondBattleMap);
		OnThirdBattleMap -= new TutorialAction (TM_OnThirdBattleMap);
		
		OnBattleHUD_LaunchSecondBattle -= new TutorialAction (TM_OnBattleHUD_LaunchSecondBattle);
		OnMissionBriefing02_01 -= new TutorialAction (TM_OnMissionBriefing02_01);
		OnMissionBriefing03_01 -= new TutorialAction (TM_OnMissionBriefing03_01);
		OnBattleHUD_SecondBattle_AbilitySelected -= new TutorialAction (TM_OnBattleHUD_SecondBattle_AbilitySelected);
		OnBattleHUD_SecondBattle_CharacterSelected -= new TutorialAction (TM_OnBattleHUD_SecondBattle_CharacterSelected);
		OnBattleHUD_SecondBattle_OpponentSelected -= new TutorialAction (TM_OnBattleHUD_SecondBattle_OpponentSelected);
		OnBattleHUD_SecondBattle_AbilityClicked -= new TutorialAction (TM_OnBattleHUD_SecondBattle_AbilityClicked);
		
		OnBattleHUD_ThirdBattle_Guardian -= new TutorialAction (TM_OnBattleHUD_ThirdBattle_Guardian);
		OnBattleHUD_ThirdBattle_Traits -= new TutorialAction (TM_OnBattleHUD_ThirdBattle_Traits);
		OnBattleHUD_ThirdBattle_TappedTrait -= new TutorialAction (TM_OnBattleHUD_ThirdBattle_TappedTrait);
		OnBattleHUD_ThirdBattle_StatusEffectApplied -= new TutorialAction (TM_OnBattleHUD_ThirdBattle_StatusEffectApplied);
		OnBattleHUD_ThirdBattle_TappedStatusEffect -= new TutorialAction (TM_OnBattleHUD_ThirdBattle_TappedStatusEffect);
		
		OnMissionBriefing_BattleBoostModalLoaded -= new TutorialAction (TM_OnMissionBriefing_BattleBoostModalLoaded);
		
		OnBarracks_MenuOpened -= new TutorialAction (TM_OnBarracks_MenuOpened);
		OnBarracks_LevelUpCharacter -= new TutorialAction (TM_OnBarracks_LevelUpCharacter);
		OnShopMenu_BattleFlagsOpen -= new TutorialAction (TM_OnShopMenu_BattleFlagsOpen);
		OnShopMenu_BattleFlagsFlagPurchased -= new TutorialAction (TM_OnShopMenu_BattleFlagsFlagPurchased);
		
		OnSkippedRegistration -= new TutorialAction (TM_OnSkippedRegistration);
		OnSubmittedRegistration -= new TutorialAction (TM_OnSubmittedRegistration);
		
		OnSetDisplayName -= new TutorialAction (TM_OnSetDisplayName);
		
		OnWorldMap -= new TutorialAction (TM_OnWorldMap);
		
		OnCompleteTeamSelection -= new TutorialAction (TM_OnCompleteTeamSelection);
	}
	
	/// <summary>
	/// Each TM_ handler only starts DisplaySlide for its own event; the seen check, the bit write
	/// and the slide lookup all happen there.
	/// </summary>
	public void TM_OnFirstLaunch()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnFirstLaunch));
	}

	public void TM_OnSetDisplayName()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnSetDisplayName));
	}
	
	public void TM_OnFirstBattleMap()
	{
		Debug.LogWarning("OnFirstBattleMap Getting Called");
		
		StartCoroutine(DisplaySlide(TutorialEvent.OnFirstBattleMap));
	}
	
	//---------------------------------------------------------------
	//--Mission Briefing Events--------------------------------------
	//---------------------------------------------------------------
	
	public void TM_OnFirstMissionBriefing()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnFirstMissionBriefing));
	}
	
	public void TM_OnMissionBriefingCharacterNodeSelected()
	{	
		StartCoroutine(DisplaySlide(TutorialEvent.OnMissionBriefingCharacterNodeSelected));
	}
	
	public void TM_OnMissionBriefingBeginTraining()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnMissionBriefingBeginTraining));
	}
	
	public void TM_OnMissionBriefingFinishTraining()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnMissionBriefingFinishTraining));
	}

	public void TM_OnMissionBriefingSelect()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnMissionBriefingSelect));
	}
	
	//---------------------------------------------------------------
	//--Battle HUD Events--------------------------------------------
	//---------------------------------------------------------------
	
	public void TM_OnBattleHUD_LaunchFirstBattle()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_LaunchFirstBattle));
	}

	public void TM_OnBattleHUD_BattleText()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_BattleText));
	}
	
	public void TM_OnBattleHUD_Attack1Complete()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_Attack1Complete));
	}
	
	public void TM_OnTally_TreasureChestShow()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnTally_TreasureChestShow));
	}

	public void TM_OnTally_Gold()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnTally_Gold));
	}

	public void TM_OnTally_Orbs()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnTally_Orbs));
	}
	
	public void TM_OnSecondBattleMap()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnSecondBattleMap));
	}
	
	public void TM_OnMissionBriefing02_01()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnMissionBriefing02_01));
	}
	
	public void TM_OnBattleHUD_LaunchSecondBattle()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_LaunchSecondBattle));
	}
	
	public void TM_OnBattleHUD_SecondBattle_CharacterSelected()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_SecondBattle_CharacterSelected));
	}

	public void TM_OnBattleHUD_SecondBattle_AbilityClicked()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_SecondBattle_AbilityClicked));
	}
	
	public void TM_OnBattleHUD_SecondBattle_OpponentSelected()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_SecondBattle_OpponentSelected));
	}
	
	public void TM_OnBattleHUD_SecondBattle_AbilitySelected()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_SecondBattle_AbilitySelected));
	}
	
	public void TM_OnThirdBattleMap()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnThirdBattleMap));
	}
	
	public void TM_OnBarracks_MenuOpened()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBarracks_MenuOpened));
	}
	
	public void TM_OnBarracks_LevelUpCharacter()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBarracks_LevelUpCharacter));
	}

	public void TM_OnMissionBriefing03_01()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnMissionBriefing03_01));
	}

	public void TM_OnMissionBriefing_BattleBoostModalLoaded()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnMissionBriefing_BattleBoostModalLoaded));
	}

	//---------------------------------------------------------------
	//-- Battle HUD Events ------------------------------------------
	//---------------------------------------------------------------
	public void TM_OnBattleHUD_ThirdBattle_Guardian()
	{
		// This handler also records that a trait happened before requesting the guardian slide.
		traitHappened = true;
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_ThirdBattle_Guardian));
	}
	
	public void TM_OnBattleHUD_ThirdBattle_Traits()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_ThirdBattle_Traits));
	}
	
	public void TM_OnBattleHUD_ThirdBattle_TappedTrait()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_ThirdBattle_TappedTrait));
	}
	
	public void TM_OnBattleHUD_ThirdBattle_StatusEffectApplied()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_ThirdBattle_StatusEffectApplied));
	}
	
	public void TM_OnBattleHUD_ThirdBattle_TappedStatusEffect()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnBattleHUD_ThirdBattle_TappedStatusEffect));
	}

	public void TM_OnReturnFromShop()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnReturnFromShop));
	}

	public void TM_OnSkippedRegistration()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnSkippedRegistration));
	}
	
	public void TM_OnSubmittedRegistration()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnSubmittedRegistration));
	}

	public void TM_OnTally_Gems()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnTally_Gems));
	}
	
	public void TM_OnTally_Crafting()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnTally_Crafting));
	}

	public void TM_OnDeadCharacterTally01()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnDeadCharacterTally01));
	}

	public void TM_OnDefeatedTallyScreen()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnDefeatedTallyScreen));
	}

	public void TM_OnEnterWorkshop()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnEnterWorkshop));
	}

	public void TM_OnEnterShop()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnEnterShop));
	}

	public void TM_OnShopMenu_BattleFlagsOpen()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnShopMenu_BattleFlagsOpen));
	}

	public void TM_OnShopMenu_BattleFlagsFlagPurchased()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnShopMenu_BattleFlagsFlagPurchased));
	}

	public void TM_OnWorldMap()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnWorldMap));
	}

	public void TM_OnArenaMenu()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnArenaMenu));
	}

	public void TM_OnFriendAdded()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnFriendAdded));
	}

	public void TM_OnItemsCollected()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnItemsCollected));
	}

	public void TM_OnEquipmentTabOpened()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnEquipmentTabOpened));
	}

	public void TM_OnDefeatedTallyScreen03()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnDefeatedTallyScreen03));
	}

	public void TM_OnDefeatedTallyScreen04()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnDefeatedTallyScreen04));
	}

	public void TM_OnCompleteTeamSelection()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnCompleteTeamSelection));
	}

	public void TM_OnTraitHappened()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnTraitHappened));
	}

	public void TM_OnGoldCapReached()
	{
		StartCoroutine(DisplaySlide(TutorialEvent.OnGoldCapReached));
	}
	
	/// <summary>
	/// Passes SetDisplayName as the modal's callback, so when the modal calls it, OnSetDisplayName
	/// is raised and its slide shows if a handler is attached.
	/// </summary>
	public void ShowNamePrompt()
	{
		ModalSetDisplayName.Show(SetDisplayName);
	}
	
	public void ShowBattleResults()
	{
	}
	
	/// <summary>
	/// Forwards to the battle manager; unlike DisplaySlide, this does not check that
	/// BattleManager.Instance exists.
	/// </summary>
	public void SelectAbility()
	{
		Debug.Log("SelectAbility called");
		BattleManager.Instance.SelectAbility();
	}
	
	/// <summary>
	/// Marks the scripted sequence finished for this session without writing "tutOver", and
	/// re-enables every BoxCollider returned by FindObjectsOfType, which finds only active objects,
	/// so colliders on inactive objects stay as they are.
	/// </summary>
	public void EndTutorial()
	{
		SequenceTutOver = true;
		Collider[] allTheColliders = (Collider[])FindObjectsOfType(typeof(BoxCollider));
		foreach (Collider c in allTheColliders)
		{
			c.enabled = true;
		}
	}
	
	/// <summary>
	/// Records the offer as presented for analytics; the same handler serves both modal callbacks
	/// and decides between accepted and declined afterwards.
	/// </summary>
	public void ShowRegistration()
	{
		// Track registration offer
		ApmetrixCustom.offer(ApmetrixStatic.PRESENTED, "Registration", "Tutorial");
		ModalRegisterAccount.Show(OnRegistrationHandler, OnRegistrationHandler);
	}
		
	public void LoadCharacterSelector()
	{
		SelectStartingCharactersMenu.Show();
	}
	
	/// <summary>
	/// Closes the open slide before switching the account's map mode to the zone map.
	/// </summary>
	public void LoadZoneMap()
	{
		TutorialUI.CloseTutorial(false);
		Account.CurrentMapMode = Account.MapModes.ZONE;
	}
	
	/// <summary>
	/// Records only analytics, choosing accepted or declined from AuthManager.IsRegistered; it
	/// raises neither SkippedRegistration nor SubmittedRegistration.
	/// </summary>
	private static void OnRegistrationHandler()
	{
		if (Instance == null) return;
		
		if (AuthManager.IsRegistered)
		{
			// Track acceptance
			ApmetrixCustom.offer(ApmetrixStatic.ACCEPTED, "Registration", "Tutorial");
		}
		else
		{
			// Track declination
			ApmetrixCustom.offer(ApmetrixStatic.DECLINED, "Registration", "Tutorial");
		}
	}
	
	public void MakeClickable()
	{
		clickable = true;
	}

	//---------------------------------------------------------------
	//--New Style Func Invoke----------------------------------------
	//---------------------------------------------------------------
	//All event driven functions
	public void FirstLaunch()
	{
		// Each raise method checks for null because a delegate with no handlers attached is null,
		// and invoking it would throw.
		if (OnFirstLaunch != null) OnFirstLaunch();
	}
	
	public void SetDisplayName()
	{
		if (OnSetDisplayName != null) OnSetDisplayName();
	}

	public void FirstBattleMap()
	{
		if (OnFirstBattleMap != null) OnFirstBattleMap();
	}

	public void FirstMissionBriefing()
	{
		if (OnFirstMissionBriefing != null) OnFirstMissionBriefing();
	}
	
	public void MissionBriefingCharacterNodeSelected()
	{
		if (OnMissionBriefingCharacterNodeSelected != null) OnMissionBriefingCharacterNodeSelected();
	}
	
	public void MissionBriefingBeginTraining()
	{
		if (OnMissionBriefingBeginTraining != null) OnMissionBriefingBeginTraining();
	}
	
	public void MissionBriefingFinishTraining()
	{
		if (OnMissionBriefingFinishTraining != null) OnMissionBriefingFinishTraining();
	}
	
	public void MissionBriefingSelect()
	{
		if (OnMissionBriefingSelect != null) OnMissionBriefingSelect();
	}
	
	public void BattleHUD_LaunchFirstBattle()
	{
		if (OnBattleHUD_LaunchFirstBattle != null) OnBattleHUD_LaunchFirstBattle();
	}
	
	public void BattleHUD_BattleText()
	{
		if (OnBattleHUD_BattleText != null) OnBattleHUD_BattleText();
	}
	
	public void BattleHUD_Attack1Complete()
	{
		if (OnBattleHUD_Attack1Complete != null) OnBattleHUD_Attack1Complete();
	}
	
	public void Tally_TreasureChestShow()
	{
		if (OnTally_TreasureChestShow != null) OnTally_TreasureChestShow();
	}

	public void Tally_Gold()
	{
		if (OnTally_Gold != null) OnTally_Gold();
	}
	
	public void Tally_Orbs()
	{
		if (OnTally_Orbs != null) OnTally_Orbs();
	}
	
	public void SecondBattleMap()
	{
		if (OnSecondBattleMap != null) OnSecondBattleMap();
	}
	
	public void MissionBriefing02_01()
	{
		if (OnMissionBriefing02_01 != null) OnMissionBriefing02_01();
	}
	
	public void BattleHUD_LaunchSecondBattle()
	{
		if (OnBattleHUD_LaunchSecondBattle != null) OnBattleHUD_LaunchSecondBattle();
	}
	
	public void BattleHUD_SecondBattle_CharacterSelected()
	{
		if (OnBattleHUD_SecondBattle_CharacterSelected != null) OnBattleHUD_SecondBattle_CharacterSelected();
	}
	
	public void BattleHUD_SecondBattle_AbilityClicked()
	{
		if (OnBattleHUD_SecondBattle_AbilityClicked != null) OnBattleHUD_SecondBattle_AbilityClicked();
	}
	
	public void BattleHUD_SecondBattle_OpponentSelected()
	{
		if (OnBattleHUD_SecondBattle_OpponentSelected != null) OnBattleHUD_SecondBattle_OpponentSelected();
	}
	
	public void BattleHUD_SecondBattle_AbilitySelected()
	{
		if (OnBattleHUD_SecondBattle_AbilitySelected != null) OnBattleHUD_SecondBattle_AbilitySelected();
	}
	
	public void ThirdBattleMap()
	{
		if (OnThirdBattleMap != null) OnThirdBattleMap();
	}

	public void Barracks_MenuOpened()
	{
		if (OnBarracks_MenuOpened != null) OnBarracks_MenuOpened();
	}

	public void Barracks_LevelUpCharacter()
	{
		if (OnBarracks_LevelUpCharacter != null) OnBarracks_LevelUpCharacter();
	}
	
	public void MissionBriefing03_01()
	{
		if (OnMissionBriefing03_01 != null) OnMissionBriefing03_01();
	}
	
	public void MissionBriefing_BattleBoostModalLoaded()
	{
		if (OnMissionBriefing_BattleBoostModalLoaded != null) OnMissionBriefing_BattleBoostModalLoaded();
	}
	
	public void BattleHUD_ThirdBattle_Guardian()
	{
		if (OnBattleHUD_ThirdBattle_Guardian != null) OnBattleHUD_ThirdBattle_Guardian();
	}
	
	public void BattleHUD_ThirdBattle_Traits()
	{
		if (OnBattleHUD_ThirdBattle_Traits != null) OnBattleHUD_ThirdBattle_Traits();
	}
	
	public void BattleHUD_ThirdBattle_TappedTrait()
	{
		if (OnBattleHUD_ThirdBattle_TappedTrait != null) OnBattleHUD_ThirdBattle_TappedTrait();
	}
	
	public void BattleHUD_ThirdBattle_StatusEffectApplied()
	{
		if (OnBattleHUD_ThirdBattle_StatusEffectApplied != null) OnBattleHUD_ThirdBattle_StatusEffectApplied();
	}
	
	public void BattleHUD_ThirdBattle_TappedStatusEffect()
	{
		if (OnBattleHUD_ThirdBattle_TappedStatusEffect != null) OnBattleHUD_ThirdBattle_TappedStatusEffect();
	}

	public void ReturnFromShop()
	{
		if (OnReturnFromShop != null) OnReturnFromShop();
	}

	public void SkippedRegistration()
	{
		if (OnSkippedRegistration != null) OnSkippedRegistration();
	}
	
	public void SubmittedRegistration()
	{
		if (OnSubmittedRegistration != null) OnSubmittedRegistration();
	}

	public void Tally_Gems()
	{
		if (OnTally_Gems != null) OnTally_Gems();
	}
	
	public void Tally_Crafting()
	{
		if (OnTally_Crafting != null) OnTally_Crafting();
	}
	
	public void DeadCharacterTally01()
	{
		if (OnDeadCharacterTally01 != null) OnDeadCharacterTally01();
	}
	
	public void DefeatedTallyScreen()
	{
		if (OnDefeatedTallyScreen != null) OnDefeatedTallyScreen();
	}
	
	public void EnterWorkshop()
	{
		if (OnEnterWorkshop != null) OnEnterWorkshop();
	}

	public void EnterShop()
	{
		if (OnEnterShop != null) OnEnterShop();
	}

	public void ShopMenu_BattleFlagsOpen()
	{
		if (OnShopMenu_BattleFlagsOpen != null) OnShopMenu_BattleFlagsOpen();
	}

	public void ShopMenu_BattleFlagsFlagPurchased()
	{
		if (OnShopMenu_BattleFlagsFlagPurchased != null) OnShopMenu_BattleFlagsFlagPurchased();
	}

	public void WorldMap()
	{
		if (OnWorldMap != null) OnWorldMap();
	}

	public void ArenaMenu()
	{
		if (OnArenaMenu != null) OnArenaMenu();
	}

	public void FriendAdded()
	{
		if (OnFriendAdded != null) OnFriendAdded();
	}

	public void ItemsCollected()
	{
		if (OnItemsCollected != null) OnItemsCollected();
	}

	public void EquipmentTabOpened()
	{
		if (OnEquipmentTabOpened != null) OnEquipmentTabOpened();
	}

	public void DefeatedTallyScreen03()
	{
		if (OnDefeatedTallyScreen03 != null) OnDefeatedTallyScreen03();
	}

	public void DefeatedTallyScreen04()
	{
		if (OnDefeatedTallyScreen04 != null) OnDefeatedTallyScreen04();
	}

	public void CompleteTeamSelection()
	{
		if (OnCompleteTeamSelection != null) OnCompleteTeamSelection();
	}

	public void TraitHappened()
	{
		if (OnTraitHappened != null) OnTraitHappened();
	}

	public void GoldCapReached()
	{
		if (OnGoldCapReached != null) OnGoldCapReached();
	}
	//All event driven functions
	//---------------------------------------------------------------

	//---------------------------------------------------------------
	//--iTween Shake Button ------------------------------------------
	//---------------------------------------------------------------
	private static Transform old = null;
	/// <summary>
	/// Counts repeated ShakeButton calls on the same target; old holds the transform of the last
	/// target shaken.
	/// </summary>
	private static int timesClicked = 0;
	
	/// <summary>
	/// Called when the player presses somewhere other than the highlighted target: it shakes that
	/// target's scale, and after repeated presses on the same target it gives up on the home button
	/// or status effect icon instead.
	/// </summary>
	public static void ShakeButton()
	{
		//first off, if we're shaking or shake target is null, we should not shake.
		if (TutorialUI.TargetBoxCollider != null && !TutorialUI.isShaking)
		{
			// A new target restarts the count at 0; each later call on the same target adds 1, so
			// the fifth counted call reaches 4 and passes the "> 3" checks below.
			if(old != TutorialUI.TargetBoxCollider.transform){
				old = TutorialUI.TargetBoxCollider.transform;
				timesClicked = 0;
			}else{
				timesClicked++;
			}
			// On the home button, repeated presses close the tutorial and open the main menu
			// instead of shaking again.
			if(timesClicked > 3 && old != null && old.name == "HomeButton"){
				timesClicked = 0;
				TutorialUI.CloseTutorial(true);
				MainMenu.Show();
				return;
			}
			// On the status effect icon, repeated presses just close the tutorial.
			if(timesClicked > 3 && old != null && old.name == "StatusEffectIcon(Clone)"){
				timesClicked = 0;
				TutorialUI.CloseTutorial(true);
				return;
			}
			
			float amt = 0.3f;
			float time = 0.25f;
			
			// Targets whose bounds have zero extents keep the default shake; otherwise a target
			// covering at most 0.04 square units, such as 0.2 by 0.2, gets a larger, slower shake
			// (0.45 for 0.65 seconds).
			if(TutorialUI.TargetBoxCollider.bounds.extents != Vector3.zero){
				float area = TutorialUI.TargetBoxCollider.bounds.size.x*TutorialUI.TargetBoxCollider.bounds.size.y;
				if(area <= 0.04f){
					amt = 0.45f;
					time = 0.65f;
				}
			}
			
			// The flag blocks further shakes until OnCompleteShakeButton clears it; the tween
			// ignores the time scale, so it still plays while a pausing slide has slowed time to
			// 0.01.
			TutorialUI.isShaking = true;
			
			//start the shakin...cause baby you're a firework...
			iTween.ShakeScale(TutorialUI.TargetBoxCollider.gameObject, iTween.Hash("ignoretimescale", true, "amount", new Vector3(amt,amt,0), "time", time, "oncomplete", "OnCompleteShakeButton", "oncompletetarget", Instance.gameObject)); 
		}
	}
	
	/// <summary>
	/// Shakes with a caller-chosen amount and duration, without the repeat counting or the home
	/// button and status effect fallbacks of the overload above.
	/// </summary>
	public static void ShakeButton(Vector3 amount, float time)
	{
		//first off, if we're shaking or shake target is null, we should not shake.
		if (TutorialUI.TargetBoxCollider != null && !TutorialUI.isShaking)
		{
			TutorialUI.isShaking = true;
			//start the shakin...cause baby you're a firework...
			iTween.ShakeScale(TutorialUI.TargetBoxCollider.gameObject, iTween.Hash("ignoretimescale", true, "amount", amount, "time", time, "oncomplete", "OnCompleteShakeButton", "oncompletetarget", Instance.gameObject)); 
		}
	}
	
	/// <summary>
	/// Completion callback that iTween invokes on the manager's GameObject through
	/// "oncompletetarget"; it lets the next ShakeButton call shake again and re-enables the target
	/// collider.
	/// </summary>
	public void OnCompleteShakeButton()
	{
		TutorialUI.isShaking = false;//clear our flag that we're shaking
		if (TutorialUI.TargetBoxCollider != null)
		{
			TutorialUI.TargetBoxCollider.enabled = true;//re-enable the target collider just to make sure it's not disabled....
		}
		else
		{
			DisplayUtils.LogWarning("TutorialUI.OnCompleteShakeButton::TargetBoxCollider is null");
		}
	}
	//---------------------------------------------------------------
	//---------------------------------------------------------------
}
