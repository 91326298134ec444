/*
 * Runs the battle-screen HUD for a turn-based battle. Init stores the static instance and starts
 * Init_Sequence, which after a short wait subscribes to BattleManager events, builds one icon per
 * character, finds child widgets by name, prepares the ability buttons and fills in the team
 * names. From then on the HUD reacts to those events: it shows or hides ability buttons, the AP
 * counter, turn indicators, the shot clock and the opponent-idle flag, and it applies or clears
 * provoke restrictions on characters. Static helpers let other code cancel a selection, hide
 * buttons or fade the background through the instance. OnClose removes the same handlers, destroys
 * the ability buttons, stops environment audio and cancels asset loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// The HUD component. Most fields are inspector references, but Init_Sequence and InitAbilities
/// replace several of them with child objects found by name, so those children's names are part of
/// the contract.
/// </summary>
public class APBattleHUD : iManager {
    //weird Player Indicators
    public Transform PlayerEmote;
    public Transform OpponentEmote;
    public GameObject EmoteButton;

    //GameObjects to Instantiate.
    public GameObject PlayerCharacterTemplate;	//player's team character icons are instantiated from this
    public GameObject OpponentCharacterTemplate;	//opponent's team character icons are instantiated from this

    //Controllers.
    public nui_AutoSizedGridOrdered PlayerTeamGrid;		//where player characters are instantiated
    public nui_AutoSizedGridOrdered OpponentTeamGrid;	//where opponent characters are instantiated
    public List<iAPBattleCharacterNode> HUDTeam01 = new List<iAPBattleCharacterNode>();	//player's team character icons
    public List<iAPBattleCharacterNode> HUDTeam02 = new List<iAPBattleCharacterNode>();	//opponent's team character icons
    public List<iBattleAbility> BattleAbilities = new List<iBattleAbility>();			//ability buttons
    public Dictionary<string, GameObject> anchors = new Dictionary<string, GameObject>();	//anchor objects
    public UISprite Selector;			//this is used to show indicators above character icons of whos turn it is.
    public UISprite TeamIndicatorOpponent;
    public UISprite TeamIndicatorPlayer;

    public UILabel APPoints;
    public UISprite APPointsBG;
    public UISprite APPointsBG02;
    public iBattleAbility BattleBoostButton;
    public UILabel ShotClock;
    public UISprite PlayerTitle;
    public UISprite OpponentTitle;
    public GameObject HealthBarTemplate;

    public Camera orthoCam;

    //NGUI components used to display ability icons and highlight them.
    public UISprite AbilityIndicator;
    public UISprite GoSprite;

    public Vector3 AbilityIndicatorScale;
    public GameObject BattleStateTextTemplate;

    public bool DisplayRoundNumber = true;
    public UILabel PlayerName;
    public UILabel OpponentName;
    public iButton ForfeitButton;
    public iButton EndTurnButton;

    //Gameobject templates for instantiating objects.
    public GameObject FloatingTextTemplate;
    public GameObject FloatingSpriteTemplate;
    /// <summary>
    /// Vector3.zero means no scale has been captured yet. InitAbilities stores the first non-boost
    /// button's icon scale here, and ShowActiveCharAbilities puts it back on every button it shows.
    /// </summary>
    public Vector3 AbilityButtonScale = Vector3.zero;

    public UILabel RoundText;
    public UILabel ShotclockText;
    public UISprite ShotclockBG;
    public BattleManager bm = null;
    /// <summary>
    /// Set in Init. The static helpers go through it; CancelAbility, HideActiveCharAbilities and
    /// HideEndTurnAndForfeit do nothing while it is null.
    /// </summary>
    public static APBattleHUD instance = null;

    //Provoke Stuff
    public GameObject ProvokeIcon;
    /// <summary>
    /// The base scale of the AP label. APGrow pulses from it, and OnAbilitySelected applies it
    /// again so a new pulse never starts from a mid-tween size.
    /// </summary>
    private Vector3 APCostScale;

    //AP Diff Stuff
    public UILabel APDiff;

    //fade image
    public UISprite bgFader;

    //oponnent disconnected
    public UISprite OpponentDisconnectedFlag;
    public UISprite OpponentDisconnectedIcon;
    /// <summary>
    /// Latch for the idle display, so the punch animation and the wait message fire once per idle
    /// stretch. OnAbilityActivated (for an opponent source) and the reset branches in
    /// OnShotClockTick clear it.
    /// </summary>
    private bool OpponentDisconnected = false;

    //local bool
    private bool hasStartedTimerSound = true;
    /// <summary>
    /// Set when any ability activates and cleared when the shot clock starts. OnShotClockTick uses
    /// it to decide whether to run the idle check.
    /// </summary>
    private bool abilityWasConfirmed = false;

    /// <summary>
    /// Records whether the previous selection came from a battle-boost character. OnAbilitySelected
    /// clears provoke restrictions for such selections and uses this flag to apply them again when
    /// a normal ability is selected next.
    /// </summary>
    private bool lastSelectedAbilityWasBattleBoost = false;

    // On Awake.  Basic Initialization.
    public override void Init() {
        base.Init();

        instance = this;

        // The first capture of the AP label scale. It uses whatever APPoints is at this moment,
        // which is before Init_Sequence can swap in a child label found by name.
        APCostScale = APPoints.transform.localScale;

        OpponentDisconnectedFlag.enabled = false;
        OpponentDisconnectedIcon.enabled = false;
        // The rest of the setup runs in the coroutine. Until it finishes, bm is null and no
        // BattleManager event reaches this HUD.
        StartCoroutine(Init_Sequence());
    }

    // This function exists to wait for full data objects to exist before initializing HUD.
    IEnumerator Init_Sequence() {
        // This is a fixed delay, not a readiness check. Everything below assumes
        // BattleManager.Instance and its CachedBattleData exist once it ends.
        yield return new WaitForSeconds(0.2f);
        bm = BattleManager.Instance;

        // Each handler subscribed here has a matching removal in OnClose. A subscription added
        // here without one would keep calling this component after it closes.
        bm.OnAbilityActivated += OnAbilityActivated;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
        bm.OnRoundEndIn += OnRoundEndIn;
        bm.OnRoundStartIn += OnRoundStartIn;
        bm.OnAPModified += OnAPModified;
        bm.OnCharacterSelected += OnCharacterSelected;
        bm.OnAbilityClicked += OnAbilityClicked;
        bm.OnAbilitySelected += OnAbilitySelected;
        bm.OnAbilityCanceled += OnAbilityCanceled;
        bm.OnAbilityConfirmed += OnAbilityConfirmed;
        bm.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
        bm.OnBattleEndIn += OnBattleEndIn;
        bm.OnBattleStartIn += OnBattleStartIn;
        bm.OnBattleStartOut += OnBattleStartOut;
        bm.OnRoundStartOut += OnRoundStartOut;
        bm.OnBattleEndOut += OnBattleEndOut;
        bm.OnShotClockTick += OnShotClockTick;
        bm.OnStartShotClock += OnStartShotClock;
        bm.OnStopShotClock += OnStopShotClock;
        bm.OnCharacterDefeated += OnCharacterDefeated;
        bm.OnCharacterArriveBack += OnCharacterArriveBack;

        // Empties the collections before they are refilled below. Without this, anchors.Add would
        // collide with keys from an earlier run and icons would be listed twice.
        anchors.Clear();
        HUDTeam01.Clear();
        HUDTeam02.Clear();

        // Emotes in the two-player battles: this version's duel and arena (the HUD named them Private and Tournament).
        EmoteButton.SetActive(bm.CachedBattleData.BattleType == BattleTypes.Practice || bm.CachedBattleData.BattleType == BattleTypes.Duel || bm.CachedBattleData.BattleType == BattleTypes.Arena);

        // The HUD's parent must carry a Camera; otherwise orthoCam becomes null.
        orthoCam = transform.parent.GetComponent<Camera>();

        //NGUI objects setup.
        PlayerCharacterTemplate.SetActive(false);
        OpponentCharacterTemplate.SetActive(false);

        // The template must be a HealthBarUpdate child named exactly HealthBarTemplate, or already
        // be assigned in the inspector. Otherwise the SetActive call below has no object to act
        // on.
        HealthBarUpdate[] hbus = GetComponentsInChildren<HealthBarUpdate>();
        foreach (var hbu in hbus){
            if (hbu.name == "HealthBarTemplate"){
                HealthBarTemplate = hbu.gameObject;
            }
        }
        HealthBarTemplate.SetActive(false);

        UIAnchor[] ans = GetComponentsInChildren<UIAnchor>();
        foreach (var an in ans){
            // Dictionary.Add throws on a duplicate key, so every child UIAnchor needs a unique
            // name.
            anchors.Add(an.name, an.gameObject);
        }

        // A child with a matching name replaces the inspector reference. Labels with no match keep
        // their inspector values.
        UILabel[] labels = GetComponentsInChildren<UILabel>();
        foreach (var label in labels){
            if (label.name == "APPoints") {
                APPoints = label;
            }
            if (label.name == "ShotClock") {
                ShotClock = label;
            }
            if (label.name == "RoundNumber") {
                RoundText = label;
            }
        }

        // One HUD icon per character manager, in the manager's order. AddNode's grid reordering
        // depends on that order.
        foreach (var cm in bm.CharacterManagers) {
            AddNode(cm);
        }

        UISprite[] AllSprites = GetComponentsInChildren<UISprite>();
        foreach (var sprite in AllSprites) {
            if (sprite.name == "Selector") {
                Selector = sprite;
                // Hidden until SetTurnSelector sets its alpha to 1 and moves it onto a character
                // icon.
                Selector.alpha = 0;
            }
            else if (sprite.name == "PlayerTitle") {
                PlayerTitle = sprite;
            }
            else if (sprite.name == "OpponentTitle") {
                OpponentTitle = sprite;
            }

        }
        // Each title sprite shows the flag icon from its account's BattleFlagID. A missing sprite
        // is simply skipped.
        if (PlayerTitle != null)
        {
            DisplayUtils.SetBattleFlagIcon(BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).BattleFlagID, PlayerTitle);
        }

        if (OpponentTitle != null)
        {
            DisplayUtils.SetBattleFlagIcon(BattleDataExtensions.GetOpponentAccount(bm.CachedBattleData).BattleFlagID, OpponentTitle);
        }

        if (TeamIndicatorOpponent != null) {TeamIndicatorOpponent.enabled = false;}
        if (TeamIndicatorPlayer != null) {TeamIndicatorPlayer.enabled = false;}

        // Runs after the character icons exist. It hides every ability button until a character is
        // selected.
        InitAbilities();

        // Name parsing. For "Guild^Rogue#42", splitting on '^' gives "Rogue#42", and splitting on
        // '#' gives "Rogue". Without a '^' the whole name is used. The player's name only has the
        // '#' suffix removed.
        string[] split1 = BattleDataExtensions.GetOpponentAccount(bm.CachedBattleData).Name.Split('^');
        string name = (split1.Length > 1 ? split1[1] : split1[0]);
        string[] split = name.Split('#');

        OpponentName.text = split[0];
        PlayerName.text = BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).Name.Split('#')[0];

        // The shot clock widgets stay hidden until OnStartShotClock enables them.
        ShotclockText.enabled = false;
        ShotclockBG.enabled = false;

        Shotclock.Init(30);

        // Set last, so anything reading this flag sees a HUD whose handlers and widgets are fully
        // wired.
        bm.BattleHUDInited = true;
    }

    /// <summary>
    /// Shows APBattleHUD
    /// </summary>
    public static void Show() {
        // While a HUD instance is alive, repeated calls do nothing.
        if (instance == null) { iManager.DisplayUI("APBattleHUD");}
    }

    #region Battle Abilities

    //assigns ability buttons to team
    public void InitAbilities() {
        // Because the list is emptied here, the Count == 0 branch below always runs.
        BattleAbilities.Clear();

        UISprite[] abilities = GetComponentsInChildren<UISprite>();
        foreach (var ability in abilities) {
            // Active Ability Indicator
            if (ability.name == "ActiveAbilityIndicator") {
                // If several sprites carry this name, the last one found wins.
                AbilityIndicator = ability;
            }
        }

        AbilityIndicator.gameObject.SetActive(false);
        GoSprite.gameObject.SetActive(false);

        if (BattleAbilities.Count == 0) {
            iBattleAbility[] buttons = GetComponentsInChildren<iBattleAbility>();

            foreach (var button in buttons) {
                // The boost button is found by name and kept out of BattleAbilities, so
                // index-based slots hold only the regular buttons. It is hidden when the local
                // player has no entry in bm.BattleBoosts.
                if (button.name == "BattleBoostAbility") {
                    BattleBoostButton = button;
                    if (!bm.BattleBoosts.ContainsKey(bm.CachedBattleData.GetPlayerAccount().ID)) {
                        BattleBoostButton.gameObject.SetActive(false);
                    }
                }
                else {
                        // The first regular button's icon scale becomes the reference scale
                        // restored in ShowActiveCharAbilities.
                        if (AbilityButtonScale == Vector3.zero) {
                            AbilityButtonScale = button._Type.transform.localScale;
                        }
                    // Buttons are appended in child-hierarchy order. ShowActiveCharAbilities maps
                    // ability index i to BattleAbilities[i] and puts the passive in slot 2.
                    BattleAbilities.Add(button);
                }
                // Every button, the boost button included, starts hidden. ShowActiveCharAbilities
                // is what reveals them.
                button.gameObject.SetActive(false);
            }
            // Assumes BattleAbility Controllers are ordered from 0 to 2.
        }
    }
    #endregion

    #region BATTLE MANAGER EVENT HANDLING

    public void OnAbilityActivated(CharacterManager source, BattleAbility ability) {
        // Tells OnShotClockTick to stop the idle check until the next shot clock starts.
        abilityWasConfirmed = true;

        Shotclock.StopTimer();
        // An action from the other account shows the opponent is present, so the idle flag is
        // cleared and the title restored. The turn indicator is shown only while the current team
        // is not the local account.
        if (source.CachedAccount.ID != Account.AccountID) {
            OpponentDisconnected = false;
            OpponentDisconnectedIcon.enabled = false;
            OpponentDisconnectedFlag.enabled = false;
            OpponentTitle.enabled = true;
            TeamIndicatorOpponent.enabled = (bm.CurrentTeamID != Account.AccountID);
        }

        if (ability.isBattleBoost){
            BattleText.StaticSprite("battleboost");
        }
        hideActiveCharAbilities();
    }

    /// <summary>
    /// The target is not used; a targeted activation is handled exactly like a plain one.
    /// </summary>
    public void OnTargetedAbilityActivated(CharacterManager target, CharacterManager source, BattleAbility ability) {
        OnAbilityActivated(source, ability);
    }

    public void OnRoundEndIn(int AccountRefID) {
        // Clearing the last selection makes the selective provoke cleanup skip everyone until a
        // new character is selected.
        CharacterManager.lastSelected = null;

        ClearTipsAndSelectors();
        ClearProvokeMaterial(false);
        ClickableCharacter.ClickAllOff();

        // The 0.25-second delay before bm.RoundEndOut gives the cleared selectors and provoke
        // visuals a frame to settle before the manager moves on.
        StartCoroutine(CallRoundEndOut(AccountRefID));
    }
    IEnumerator CallRoundEndOut(int AccountRefID) {
        yield return new WaitForSeconds(0.25f);
        bm.RoundEndOut(AccountRefID);
    }

    public void OnRoundStartIn(int AccountRefID) {

            // Each character's ability set is refreshed before any buttons can be shown for the
            // new round.
            foreach (var cm in bm.CharacterManagers) {
                cm.SetActiveAbilities();
            }


        // The banner is shown only while the battle is in progress. It is handed bm.RoundStartOut
        // as its callback, so without the banner this handler never calls RoundStartOut.
        if (bm.InProgress) {
            if (AccountRefID == BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).ID) {
                BattleStateText.ShowAndFade("Round " + bm.RoundNumber, "Player's Turn", 1.5f, bm.RoundStartOut);
            } else {
                BattleStateText.ShowAndFade("Round " + bm.RoundNumber, "Opponent's Turn", 1.5f, bm.RoundStartOut);
            }
        }

        // The AP counter is visible only on the local player's turn.
        if (AccountRefID == BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).ID) {
            if (TeamIndicatorPlayer != null) {
                TeamIndicatorPlayer.enabled = true;
                TeamIndicatorOpponent.enabled = false;
            }

            ShowAP(true);
        } else {
            if (TeamIndicatorOpponent != null) {
                TeamIndicatorPlayer.enabled = false;
                TeamIndicatorOpponent.enabled = true;
            }
            ShowAP(false);
        }

        RoundText.text = "Round " + bm.RoundNumber;
    }

    public void OnRoundStartOut(int AccountRefID) {
        // Only during the mission-1 tutorial, on the player's turn, the manager is asked to select
        // an ability automatically.
        if(!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission == 1 && AccountRefID == BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).ID){
            if(bm.InProgress){
                bm.SelectAbility();
            }
        }
        // Health bars are synced to character values at the start of each turn, and then the
        // status effect icons are redrawn.
        foreach (CharacterManager cm in bm.CharacterManagers) {
            foreach (HealthBarUpdate hu in cm.healthBars) {
                hu.SyncBarToCharacter();
            }
        }

        UpdateAllStatusEffects();
    }

    /// <summary>
    /// Tints each usable button's AP-cost background by CanCast: the second argument is true when
    /// the ability cannot be cast. Empty slots, buttons without an ability and passive abilities
    /// are skipped.
    /// </summary>
    public void UpdateAPCostBG() {
        if (BattleAbilities == null) return;
        if (!bm.InProgress) return;
        foreach (var ability in BattleAbilities) {
            if(ability == null || ability.AbilityRef == null || ability.AbilityRef.AbilityRef == null){} else{ 
                if (ability.AbilityRef.AbilityRef.AbilityType == AbilityTypes.Passive){} else{
                    if (ability.AbilityRef.CanCast()) {
                        DisplayUtils.SetAPCostColor(ability._APCostBG, false);
                    } else {
                        DisplayUtils.SetAPCostColor(ability._APCostBG, true);
                    }
                }
            }
        }
    }

    #endregion

    #region BATTLE MANAGER SELECTION EVENT HANDLING
    public void OnCharacterSelected(CharacterManager selected) {
        //show ability buttons if a player character
        if (selected.CachedAccount.ID == BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).ID &&
            bm.CurrentTeamID == BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).ID &&
            !bm.Targeting) {
            ShowActiveCharAbilities(selected);
        }

        // Earlier provoke visuals are removed and clicking is re-enabled before any provoke
        // restrictions are applied again below. Otherwise restrictions from the previous selection
        // would linger.
        ClearProvokeMaterial(true);
        ClickableCharacter.ClickAllOn();
        UpdateAPCostBG();
        //check if provoked
        if (selected.Provoked() && selected.CachedAccount.ID == bm.CurrentTeamID) {
            foreach (CharacterManager cm in bm.CharacterManagers) {
                if (cm.Defense <= 0) { continue; }
                if (cm.SameTeam(selected)) { continue; }
                if (selected._TargetOverride == null) { continue; }
                if (selected._TargetOverride.isDead) { continue; }
                if (cm == selected._TargetOverride) {
                    selected._TargetOverride._Selector.TargetEnemy();
                } else {
                    CharacterShaderSwap.InitProvoked(cm);
                    cm._Clickable.CanClick = false;
                }
            }
        }
    }

    public void OnAbilityClicked(CharacterManager source, BattleAbility ability) {
        // A passive tap is reported to the tutorial from mission 3 onward. In earlier missions it
        // only plays a click sound. Non-passive abilities do nothing here.
        if (Account.CurrentMission >= 3) {
            if (ability.AbilityRef.AbilityType == AbilityTypes.Passive) {
                TutorialManager.Instance.BattleHUD_ThirdBattle_TappedTrait();
            }
        }
        else {
            if (ability.AbilityRef.AbilityType == AbilityTypes.Passive) {
                SoundManager.ExecuteSoundEvent("BattleMenuClick");
            }
        }
    }

    public void OnAbilitySelected(CharacterManager source, BattleAbility ability) {
        if (source == null) { return; }
        if (ability == null) { return; }
        if (!bm.InProgress) { return; }

        // Only the first effect's targets are checked, so EffectList must not be empty. With no
        // valid target the AP display shakes and the selection is abandoned before any state
        // changes.
        if(ability.GetTargets(ability.AbilityRef.EffectList[0]).Count == 0){
            StartCoroutine(ability.iBattleAbilityRef.ShakeAP());
            return;
        }
        SoundManager.ExecuteSoundEvent("BattleMenuClick");
        // The GO sprite, the highlight box and the AP pulse appear only for non-passive abilities.
        if(ability.AbilityRef.AbilityType != AbilityTypes.Passive){
            // Attach GO sprite.
            GoSprite.gameObject.SetActive(true);
            GoSprite.transform.position = ability.iBattleAbilityRef._Type.transform.position;

            // Attach Highlight box.
            AbilityIndicator.gameObject.SetActive(true);
            AbilityIndicator.transform.position = ability.iBattleAbilityRef._Type.transform.position;
            // The highlight's base scale is captured once and then applied again, so each new
            // pulse starts from the base size rather than from where a cancelled tween stopped.
            if (AbilityIndicatorScale == Vector3.zero) {
                AbilityIndicatorScale = AbilityIndicator.transform.localScale;
            }
            AbilityIndicator.transform.localScale = AbilityIndicatorScale;

            // Attach AP Cost Indicator
            if (APCostScale == Vector3.zero) {
                APCostScale = APPoints.transform.localScale;
            } 
            instance.APPoints.transform.localScale = instance.APCostScale;

            // Running tweens are cancelled before new infinite ping-pong tweens start; otherwise
            // the loops would stack on the same objects.
            LeanTween.cancel(APPoints.gameObject);
            LeanTween.cancel(AbilityIndicator.gameObject);

            SlowGrow();
            APGrow();
        }

        // Only the newly selected button stays in the confirm state; all the others, the boost
        // button included, are reset.
        foreach (var battleAbility in BattleAbilities) {
            battleAbility.confirm = false;
        }
        BattleBoostButton.confirm = false;

        ability.iBattleAbilityRef.confirm = true;

        // Clicking on characters is limited by the first effect's rule until the ability is
        // confirmed, which resets it to CanClickAll.
        bm.targetingRestriction = ability.AbilityRef.EffectList[0].TargetingRestriction;

        // An ability counts as a battle boost when its source is either side's battle-boost
        // character.
        bool IsBB = source == bm.Player_BattleBoostCharacter || source == bm.Opponent_BattleBoostCharacter;

        // Moving from a boost selection back to a normal ability brings back the provoke
        // restrictions that the boost selection removed below, using the same rule as
        // OnCharacterSelected.
        if(lastSelectedAbilityWasBattleBoost && !IsBB){
            Debug.Log("Last ability was BB and new ability is not BB");
            if (source.Provoked() && source.CachedAccount.ID == bm.CurrentTeamID) {
                foreach (CharacterManager cm in bm.CharacterManagers) {
                    if (cm.Defense <= 0) { continue; }
                    if (cm.SameTeam(source)) { continue; }
                    if (source._TargetOverride == null) { continue; }
                    if (source._TargetOverride.isDead) { continue; }
                    if (cm == source._TargetOverride) {
                        source._TargetOverride._Selector.TargetEnemy();
                    } else {
                        CharacterShaderSwap.InitProvoked(cm);
                        cm._Clickable.CanClick = false;
                    }
                }
            }
        }

        if (IsBB) {
            ClearProvokeMaterial(true);
            lastSelectedAbilityWasBattleBoost = true;
        }
        else{
            lastSelectedAbilityWasBattleBoost = false;
        }
    }

    public void OnAbilityConfirmed(CharacterManager source, BattleAbility ability) {
        // The clock stops even when the confirmation is rejected. A stunned source or an ability
        // that can no longer be cast only plays the cancel sound and keeps the current selection
        // visuals.
        Shotclock.StopTimer();
        if(source.Stunned() || !ability.CanCast()){
            SoundManager.ExecuteSoundEvent("BattleMenuCancel");
            return;
        }

        // The targeting limit set in OnAbilitySelected is lifted before activation.
        bm.targetingRestriction = TargetingRestrictions.CanClickAll;

        TutorialUI.CloseTutorial(false);

        GoSprite.gameObject.SetActive(false);
        BattleAbilityTooltip.Hide();
        AbilityIndicator.gameObject.SetActive(false);

        ability.Activate();

        ability.iBattleAbilityRef.confirm = false;

        // Removing the entry for the current team means ShowActiveCharAbilities will not show that
        // team's boost button again.
        if (ability.isBattleBoost) {
            bm.BattleBoosts.Remove(bm.CurrentTeamID);
        }

        // Shows, for example, "-3 AP" for an ability costing 3. Free abilities show no AP change.
        if (ability.APCost > 0) {
            ShowAPDiff("-" + ability.APCost + " AP");
        }
        SoundManager.ExecuteSoundEvent("BattleMenuConfirm");
    }

    public void OnAbilityCanceled(CharacterManager src, BattleAbility ability) {
        CancelAbility();

        // The cancel sound plays only for abilities whose type is Invalid; other cancels are
        // silent.
        if (ability.AbilityRef.AbilityType == AbilityTypes.Invalid) {
            SoundManager.ExecuteSoundEvent("BattleMenuCancel");
        }
    }

    /// <summary>
    /// Clears selectors, the tooltip, the indicators and targeting, and stops the pulse tweens. The
    /// AP text is reset from bm.AP, and the next OnAbilitySelected restores the pulsed objects'
    /// base scales.
    /// </summary>
    public static void CancelAbility() {
        if (instance == null) { return; }
        if (instance.bm == null) { return; }

        instance.ClearTipsAndSelectors();
        instance.bm.Targeting = false;
        LeanTween.cancel(instance.APPoints.gameObject);
        LeanTween.cancel(instance.AbilityIndicator.gameObject);
        instance.APPoints.text = instance.bm.AP.ToString();
    }

    public void OnAbilityAnimationComplete(CharacterManager source, BattleAbility ability) {
        // After an ability's animation, every selector is turned off and each health bar's text is
        // hidden.
        Shotclock.StopTimer();

        foreach (var cm in bm.CharacterManagers) {
            if (cm != null && cm._Selector != null) {
                cm._Selector.TurnOff();
                GameObject go = cm.UIBattleCharacterNode.gameObject;
                HealthBarUpdate hu = go.GetComponentInChildren<HealthBarUpdate>();
                if (hu != null) {
                    hu.DisplayText(false);
                }
            }
        }
    }

    /// <summary>
    /// Both battle-end phases remove the ability, boost, end-turn and forfeit buttons.
    /// </summary>
    public void OnBattleEndIn() {
        hideActiveCharAbilities();
    }

    public void OnBattleEndOut() {
        hideActiveCharAbilities();
    }

    public void OnBattleStartIn() {}
    public void OnBattleStartOut() {}

    #endregion

    #region SHOT CLOCK
    // Need to check if opponent is idle by checking if they:
    // haven't activated an ability and shot clock is reset to 0 the second time.
    public void OnShotClockTick(int time) {
        // Display bands. Above 9 the text is plain and white, for example ":15", and this re-arms
        // the warning sound. From 9 to 4 it is white with a 1.7x scale-from pulse, for example
        // ":07". From 3 to 0 it is red with a 2.5x pulse. Negative values leave the text as it
        // was.
        if (time > 9) {
            hasStartedTimerSound = false;
            ShotclockText.cachedTransform.localScale = new Vector3(30,30,1);
            ShotclockText.color = Color.white;
            ShotclockText.text = ":" + time;
        } else if (time <= 9 && time > 3) {
            ShotclockText.color = Color.white;
            iTween.ScaleFrom(ShotclockText.gameObject, ShotclockText.cachedTransform.localScale * 1.7f, 0.75f);
            ShotclockText.text = ":0" + time;
        } else if (time <= 3 && time >= 0) {
            ShotclockText.color = Color.red;
            iTween.ScaleFrom(ShotclockText.gameObject, ShotclockText.cachedTransform.localScale * 2.5f, 0.75f);
            ShotclockText.text = ":0" + time;
        }

        //if the opponent has not acted 10 seconds after the shot clock ran out, 
        //show a "waiting for opponent" image over the timer
        int timeDiff = 10;
        // The idle check runs when no ability has activated since the clock started, or during the
        // local player's turn. Any other case resets the idle display.
        if (!abilityWasConfirmed || bm.CurrentTeamID == Account.AccountID) {
            // In the first 15 seconds after BattleStartTime (server time) the idle display is
            // always reset.
            if (ServerTime.Now.Subtract(bm.BattleStartTime).TotalSeconds > 15) {
                // The flag appears once time reaches -10. At -9 the opponent title still shows; at
                // -10 or lower the icon and flag replace it.
                OpponentDisconnectedIcon.enabled = time <= -timeDiff;
                OpponentDisconnectedFlag.enabled = time <= -timeDiff;
                OpponentTitle.enabled = time > -timeDiff;
                TeamIndicatorOpponent.enabled = (time > -timeDiff && bm.CurrentTeamID != Account.AccountID);

                // The first tick at or past the threshold sets the latch, punches the flag and
                // shows the waiting message. Later ticks keep the visuals without repeating the
                // animation.
                if (time <= -timeDiff && !OpponentDisconnected) {
                    OpponentDisconnected = true;
                    iTween.PunchScale(OpponentDisconnectedFlag.gameObject, new Vector3(50, 50, 0), 1);
                    iWait.Show("Waiting For Opponent...");
                }
            } else {
                OpponentDisconnected = false;
                OpponentDisconnectedIcon.enabled = false;
                OpponentDisconnectedFlag.enabled = false;
                OpponentTitle.enabled = true;
                TeamIndicatorOpponent.enabled = (bm.CurrentTeamID != Account.AccountID);
            }
        } else {
            OpponentDisconnected = false;
            OpponentDisconnectedIcon.enabled = false;
            OpponentDisconnectedFlag.enabled = false;
            OpponentTitle.enabled = true;
            TeamIndicatorOpponent.enabled = (bm.CurrentTeamID != Account.AccountID);
        }

        // Plays the warning once per arming, at the first tick of 5 or less after a tick above 9.
        if (time <= 5 && !hasStartedTimerSound) {
            hasStartedTimerSound = true;
            SoundManager.ExecuteSoundEvent("TimeWarning");
        }
    }

    public void OnStartShotClock(int time) {
        // A new clock clears the activation mark and hides any waiting message. The label restarts
        // at CountMax with the base scale and color.
        abilityWasConfirmed = false;
        iWait.Hide();
        ShotclockText.cachedTransform.localScale = new Vector3(30,30,1);
        ShotclockText.text = ":"+Shotclock.Instance.CountMax;
        ShotclockText.enabled = true;
        ShotclockText.color = Color.white;
        ShotclockBG.enabled = true;
    }

    public void OnStopShotClock() {
        ShotclockText.enabled = false;
        ShotclockBG.enabled = false;
    }
    #endregion

    public void OnCharacterDefeated(CharacterManager source) {
        // A defeat can remove a forced target, so every provoke shader is cleared.
        ClearProvokeMaterial(false);
    }

    public void OnCharacterArriveBack(CharacterManager src, BattleAbility ability) {
        ClearProvokeMaterial(false);

        // After a character returns, the AP-cost tints are recomputed because castability may have
        // changed.
        UpdateAPCostBG();
    }
    #region FUNCTIONS FOR SELECTOR MANAGEMENT

    /// <summary>
    /// Turns off all character selectors and health bar texts, hides the GO sprite,
    /// the tooltip and the ability indicator, and clears all ability confirmations.
    /// </summary>
    void ClearTipsAndSelectors() {
        //sometimes bm dissapears, if so log that and return
        if (bm == null || bm.CharacterManagers == null) {
            Debug.LogWarning("Clearing Tips and Selectors failed because no battlemanager or character manager is available.");
            return;
        }

        // Characters that have gone null are skipped. Selectors and health bar texts are turned
        // off for the rest.
        foreach (var cm in bm.CharacterManagers) {
            //sometimes cm dissapears, if so skip it
            if(cm == null){
                continue;
            }
            if (cm._Selector != null) {
                cm._Selector.TurnOff();
            }
            if (cm.UIBattleCharacterNode != null) {
                GameObject go = cm.UIBattleCharacterNode.gameObject;
                HealthBarUpdate hu = go.GetComponentInChildren<HealthBarUpdate>();
                if (hu != null) {
                    hu.DisplayText(false);
                }
            }
        }

        // Clear GO sprites and indicators.
        GoSprite.gameObject.SetActive(false);
        BattleAbilityTooltip.Hide();
        AbilityIndicator.gameObject.SetActive(false);

        // Clear ability confirmations.
        foreach (var battleAbility in BattleAbilities) {
            battleAbility.confirm = false;
        }
        BattleBoostButton.confirm = false;
    }

    public static void ShowToolTip(CharacterManager source, BattleAbility ability) {
        BattleAbilityTooltip.Show(ability.AbilityRef, source);
    }
    #endregion

    #region FUNCTIONS FOR UI MANIPULATION

    public void AddNode(CharacterManager cm) {
        // The clone is taken from the template for its side and placed under the template's parent
        // with the same local transform, so it appears where the template sits.
        GameObject template = (cm.CachedAccount.ID == Account.AccountID ? PlayerCharacterTemplate : OpponentCharacterTemplate);
        GameObject temp = Instantiate(template) as GameObject;
        temp.SetActive(true);
        Transform temptr = temp.transform;
        temptr.parent = template.transform.parent;
        temptr.localPosition = template.transform.localPosition;
        temptr.localScale = template.transform.localScale;
        temptr.localRotation = template.transform.localRotation;

        iAPBattleCharacterNode node = temp.GetComponent<iAPBattleCharacterNode>();
        node.SetCharacterInfo(cm);

        // Each icon must have a HealthBarUpdate child, which is bound to its character here.
        temp.GetComponentInChildren<HealthBarUpdate>().Init(cm);

        if (cm.CachedAccount.ID == Account.AccountID) { //hud team 01 is always player (1 is player 2 is opponent)
            HUDTeam01.Add(node);

            // Grid order. The player's grid reverses when its second icon arrives: A, B becomes B,
            // A, and a third icon C is appended to give B, A, C. The opponent's grid swaps its
            // first two icons only when the third arrives: A, B, C becomes B, A, C. With exactly
            // two characters the sides differ: B, A for the player and A, B for the opponent.
            if (PlayerTeamGrid.objects == null) {
                PlayerTeamGrid.objects = new List<Transform>() { temptr }.ToArray();
            } else {
                var ts = PlayerTeamGrid.objects.ToList();
                ts.Add(temptr);
                if (ts.Count == 2) {
                    ts.Reverse();
                }
                PlayerTeamGrid.objects = ts.ToArray();
            }
            // Asks the grid to lay out its objects again with the new icon.
            PlayerTeamGrid.repositionNow = true;
        } else {
            HUDTeam02.Add(node);

            if (OpponentTeamGrid.objects == null) {
                OpponentTeamGrid.objects = new List<Transform>() { temptr }.ToArray();
            } else {
                var ts = OpponentTeamGrid.objects.ToList();
                ts.Add(temptr);
                if (ts.Count == 3) {
                    ts.Reverse(0, 2);
                }
                OpponentTeamGrid.objects = ts.ToArray();
            }
            OpponentTeamGrid.repositionNow = true;
        }
    }
    /// <summary>
    /// Moves the shared selector onto the icon whose BattleCharacterID matches, searching the
    /// player's team first. It shakes by a random offset of up to 0.1 on each axis for 0.33
    /// seconds. With no match the selector becomes visible but does not move.
    /// </summary>
    public void SetTurnSelector(CharacterManager c) {
        if (Selector == null) { return; }
        Selector.alpha = 1;

        foreach (iAPBattleCharacterNode node in HUDTeam01) {
            if (node.character.CachedCharacter.BattleCharacterID == c.CachedCharacter.BattleCharacterID) { //matching character
                Selector.transform.position = node.transform.position;

                float x = MathUtils.GetRandomFloat(-.1f, .1f);
                float y = MathUtils.GetRandomFloat(-.1f, .1f);
                iTween.ShakePosition(Selector.gameObject, new Vector3(x, y, 0), 0.33f);

                return;
            }
        }
        foreach (iAPBattleCharacterNode node in HUDTeam02) {
            if (node.character.CachedCharacter.BattleCharacterID == c.CachedCharacter.BattleCharacterID) { //matching character
                Selector.transform.position = node.transform.position;

                float x = MathUtils.GetRandomFloat(-.1f, .1f);
                float y = MathUtils.GetRandomFloat(-.1f, .1f);
                iTween.ShakePosition(Selector.gameObject, new Vector3(x, y, 0), 0.33f);

                return;
            }
        }
    }

    //toggles off the ability buttons
    public void hideActiveCharAbilities() {
        // Empty slots are skipped. Each button loses its confirm state and is hidden.
        foreach (var button in BattleAbilities) {
            if (button != null) {
                button.confirm = false;
                button.gameObject.SetActive(false);
            }
        }
        HideEndTurnAndForfeit();

        BattleBoostButton.confirm = false;
        BattleBoostButton.gameObject.SetActive(false);
    }

    public static void HideActiveCharAbilities() {
        if (instance != null) {
            instance.hideActiveCharAbilities();
        }
    }

    /// <summary>
    /// Also closes any open end-turn confirmation so it cannot outlive its button.
    /// </summary>
    public static void HideEndTurnAndForfeit() {
        if (instance != null) {
            ModalEndTurn.Hide();
            if (instance.EndTurnButton != null) {
                instance.EndTurnButton.gameObject.SetActive(false);
            }
            if (instance.ForfeitButton != null) {
                instance.ForfeitButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the ability buttons of the given character, greys out those that can't be cast,
    /// and shows the end turn and forfeit buttons when allowed.
    /// </summary>
    public void ShowActiveCharAbilities(CharacterManager toShow) {
        // Fail safes.
        if(toShow == null) { return; }

        if(!bm.InProgress) {return;}

        // No buttons are shown with no character, outside an active battle, or for a dead
        // character.
        if (toShow.isDead) { return; }

        // Clicking is off while the buttons are rebuilt and is switched back on after the icons
        // are tinted.
        ClickableCharacter.ClickAllOff();

        // Initialize the arguments on the battle abilities (Active, Battle Boost, Passive).
        // and make them visible via their GameObjects' activeSelf attribute.
        for(int i = 0; i < toShow.ActiveAbilities.Count; i++) {
            if(toShow.ActiveAbilities[i].AbilityRef.AbilityType != AbilityTypes.Passive) {
                if(BattleAbilities[i] != null) {
                    BattleAbilities[i].gameObject.SetActive(true);
                    BattleAbilities[i]._Type.transform.localScale = AbilityButtonScale;
                    BattleAbilities[i].Hide();
                    BattleAbilities[i].Init(toShow.ActiveAbilities[i]);
                    StartCoroutine(BattleAbilities[i].Show());
                    // The boost button's visibility is decided per regular ability from whether
                    // the shown character's account still has a boost entry. If no regular ability
                    // comes before the passive, it keeps its previous state.
                    if (bm.BattleBoosts.ContainsKey(toShow.CachedAccount.ID)) {
                        BattleBoostButton.gameObject.SetActive(true);
                        BattleBoostButton.Init(bm.BattleBoosts[toShow.CachedAccount.ID]);
                    } else {
                        BattleBoostButton.gameObject.SetActive(false);
                    }
                }
            } else {
                if (BattleAbilities[2] != null) {
                    BattleAbilities[2].gameObject.SetActive(true);
                    BattleAbilities[2].Init(toShow.ActiveAbilities[i]);
                    break;
                }
            }
        }

        // Show the abilities as disabled if they can't be cast.
        foreach (var ability in BattleAbilities) {
            if (ability != null) {
                // An icon is drawn disabled when the ability was already cast this round, costs
                // more than the current AP, or its source is stunned.
                if (ability.AbilityRef.CastThisRound || ability.AbilityRef.APCost > bm.AP || ability.Source.Stunned()) {
                    DisplayUtils.SetAbilityIcon(ability.AbilityRef.AbilityRef, ability._Type, true);
                } else {
                    DisplayUtils.SetAbilityIcon(ability.AbilityRef.AbilityRef, ability._Type, false);
                }
            }
        }

        // The boost button is tinted only when the current team still has a boost, and only by AP
        // cost.
        if (BattleBoostButton != null && bm.BattleBoosts.ContainsKey(bm.CurrentTeamID)) {
            if (BattleBoostButton.AbilityRef.APCost > bm.AP) {
                DisplayUtils.SetAbilityIcon(BattleBoostButton.AbilityRef.AbilityRef, BattleBoostButton._Type, true);
            } else {
                DisplayUtils.SetAbilityIcon(BattleBoostButton.AbilityRef.AbilityRef, BattleBoostButton._Type, false);
            }
        }
        ClickableCharacter.ClickAllOn();


        // End turn and forfeit appear only after the tutorial sequence, in battles with MissionID
        // -1, with tutorials disabled, or from mission 3 onward.
        if (TutorialManager.Instance.SequenceTutOver || bm.CachedBattleData.MissionID == -1 || 
            TutorialManager.DisableTutorials || Account.CurrentMission >= 3) {
            if (bm.InProgress) {
                EndTurnButton.gameObject.SetActive(true);
                ForfeitButton.gameObject.SetActive(true);
            }
        }
    }

    public void ShowAP(bool show) {
        // Each widget is toggled only if it is assigned.
        if(APPoints  != null) APPoints.enabled = show;
        if(APPointsBG != null) APPointsBG.enabled = show;
        if(APPointsBG02  != null) APPointsBG02.enabled = show;
    }

    public void CallbackTurnOnClicking() {
        ClickableCharacter.ClickAllOn();
    }

    #endregion

    #region EVENT HANDLING FUNCTIONS
    public void OnAPModified(int newAP) {
        APPoints.text = newAP.ToString();
    }
    public override void OnCleanup() {
        base.OnCleanup();
    }
    public override void OnClose() {
        base.OnClose();

        // The same handlers subscribed in Init_Sequence are removed. If bm was never set there are
        // none to remove.
        if (bm != null) {
            bm.OnAbilityActivated -= OnAbilityActivated;
            bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
            bm.OnRoundEndIn -= OnRoundEndIn;
            bm.OnRoundStartIn -= OnRoundStartIn;
            bm.OnAPModified -= OnAPModified;
            bm.OnCharacterSelected -= OnCharacterSelected;
            bm.OnAbilityClicked -= OnAbilityClicked;
            bm.OnAbilitySelected -= OnAbilitySelected;
            bm.OnAbilityCanceled -= OnAbilityCanceled;
            bm.OnAbilityConfirmed -= OnAbilityConfirmed;
            bm.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
            bm.OnBattleEndIn -= OnBattleEndIn;
            bm.OnBattleStartIn -= OnBattleStartIn;
            bm.OnBattleStartOut -= OnBattleStartOut;
            bm.OnRoundStartOut -= OnRoundStartOut;
            bm.OnBattleEndOut -= OnBattleEndOut;
            bm.OnShotClockTick -= OnShotClockTick;
            bm.OnStartShotClock -= OnStartShotClock;
            bm.OnStopShotClock -= OnStopShotClock;
            bm.OnCharacterDefeated -= OnCharacterDefeated;
            bm.OnCharacterArriveBack -= OnCharacterArriveBack;
        }

        // Only the regular ability buttons are destroyed; the boost button is not in this list.
        foreach (var ability in BattleAbilities) {
            Destroy(ability.gameObject);
        }
        BattleAbilities.Clear();
        ClearProvokeMaterial(false);

        // Stop all sounds on the environment.
        if(bm != null && bm.environment != null){
            foreach(var source in bm.environment.GetComponentsInChildren<AudioSource>()){
                source.Stop();
            }
        }

        // Make sure that all asset bundle/asset downloads are killed for this scene.
        AssetManager.CancelAllAssetLoads();
        AssetManager.CancelAllBundleLoads();
    }
    #endregion

    #region THIS IS ONLY FOR CLICKING
    public override void OnEnterFrame() {
        base.OnEnterFrame();
        bool clickedOnTutorialBox = false;

        if (bm == null || bm.CharacterManagers == null) { return; }
        if (!bm.InProgress) return;
        // On a press, a hit on a Default-layer object within 1000 units means the click belongs to
        // the world, and the HUD ignores it.
        if (Input.GetMouseButtonDown(0)) {
            Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("Default"));
            if(cam == null){return;}
            Ray Raycast = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit Hit;
            if (Physics.Raycast(Raycast, out Hit, 1000, 1 << LayerMask.NameToLayer("Default"))) {
                if (Hit.transform.gameObject.layer == LayerMask.NameToLayer("Default")) {
                    return;
                }
            }
            cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            if(cam == null){return;}
            Ray raycast2 = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(raycast2, 1000, 1 << LayerMask.NameToLayer("UI"));
            // Exactly one UI hit on the HUD root means the click landed on empty HUD space. That
            // cancels the ability, clears all provoke shaders and hides the character tooltip.
            if (hits.Count() == 1 && hits[0].transform.name == "APBattleHUD(Clone)") {
                CancelAbility();
                ClearProvokeMaterial(false);
                BattleCharacterTooltip.Hide();
            }

            if (TutorialUI.TargetBoxCollider != null) {
                foreach (var hit in hits) {
                    if (hit.transform.name == TutorialUI.TargetBoxCollider.name) {
                        clickedOnTutorialBox = true;
                    }
                }
            }

            // In the mission-1 tutorial of a real mission, any click that misses the tutorial's
            // target box shakes the tutorial button. That includes every click when there is no
            // target box.
            if (!clickedOnTutorialBox) {
                if (!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission == 1 && bm.CachedBattleData.MissionID != -1) {
                    TutorialManager.ShakeButton();
                }
            }
        }
    }
    #endregion

    #region STUFF THAT REQUIRES BUTTON MANIPULATION (FORFEIT, END ROUND, etc...)  
    public override void ButtonPressed(iButton button) {
        base.ButtonPressed(button);
        // Buttons are dispatched by their _TYPE string; unknown types are ignored.
        switch (button._TYPE) {
            case "forfeit":
                ClickableCharacter.ClickAllOff();
                ModalForfeitMatch.Show(bm.Forfeit);
                break;
            case "endturn":
                ClickableCharacter.ClickAllOff();
                // Ending the turn asks for confirmation only when AP equals TotalAP. For example,
                // with TotalAP 5, AP 5 opens the modal, while AP 3 ends the round at once.
                if (bm.TotalAP == bm.AP) {
                    ModalEndTurn.Show(BattleManager.RequestEndRound);
                } else {
                    BattleManager.RequestEndRound();
                }
                break;
            case "emote":
                EmoteMenu.Show();
                break;
            case "statuseffect":
                StatusEffectIcon currentStatus = button.gameObject.GetComponent<StatusEffectIcon>();
                if(currentStatus != null){
                    if(Account.CurrentMission>=3 && BattleManager.Instance.CachedBattleData.MissionID != -1){
                        TutorialUI.CloseTutorial(false);
                        TutorialManager.Instance.BattleHUD_ThirdBattle_TappedStatusEffect();
                    }
                    // Toggles the health bar text of the first effect's target, if the icon has at
                    // least one effect with a target, and then shows the status tooltip.
                    if(currentStatus.effects.Count > 0 && currentStatus.effects[0].Target!= null){
                        foreach (HealthBarUpdate hu in currentStatus.effects[0].Target.healthBars) {
                            hu.ToggleText();
                        }
                    }

                    BattleAbilityTooltip.Show(currentStatus);
                }else{
                    Debug.Log("Didn't properly get component of StatusEffectIcon");
                }
                break;
        }
    }

    /// <summary>
    /// A context press, such as a long press or right click, acts the same as a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button) {
        ButtonPressed(button);
    }
    #endregion

    #region Local functions for tweening effect.
    void SlowGrow() {
        // Loops forever (loop count -1), ping-ponging to 1.15 times the base scale in 0.5 seconds
        // per leg. Only LeanTween.cancel in OnAbilitySelected or CancelAbility stops it.
        LeanTween.scale(AbilityIndicator.gameObject, AbilityIndicatorScale * 1.15f, 0.5f).setLoopPingPong().setLoopCount(-1);
    }
    void APGrow() {
        // The same endless pulse on the AP label, 1.15 times APCostScale with 0.3 seconds per leg.
        LeanTween.scale(APPoints.gameObject, APCostScale * 1.15f, 0.3f).setLoopPingPong().setLoopCount(-1);
    }
    void ShowAPDiff(string diff) {
        // Skipped during the mission-1 tutorial, so AP stays hidden or visible as it was.
        if (!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission == 1) {
            return;
        }
        APDiff.text = diff;
        Color newColor = Color.white;
        newColor.a = 0f;
        // The AP number is hidden while the diff label fades its alpha from 1 to 0 and grows to
        // 1.75 times over 0.5 seconds. Each completion callback undoes one part.
        APPoints.enabled = false;
        APDiff.gameObject.SetActive(true);
        APDiff.enabled = true;

        // Kept in a field because ResetScale runs later, as a tween callback, and needs the
        // pre-tween scale.
        startingScale = APDiff.transform.localScale;
        LeanTween.value(APDiff.gameObject, APDiffColorUpdate, 1f, 0f, 0.5f).setOnComplete(ShowAPDiffComplete);
        LeanTween.scale(APDiff.gameObject, startingScale * 1.75f, 0.5f).setOnComplete(ResetScale);
    }
    void ShowAPDiffComplete() {
        // Parks the diff label over the AP number and brings the AP number back only on the local
        // player's turn.
        APDiff.transform.position = APPoints.transform.position;
        if (bm.CurrentTeamID == BattleDataExtensions.GetPlayerAccount(bm.CachedBattleData).ID) {
            APPoints.enabled = true;
        }
        APDiff.enabled = false;
    }
    
    private Vector3 startingScale = Vector3.zero;

    void ResetScale() {
        APDiff.transform.localScale = startingScale;
    }
    
    void APColorUpdate(float alpha) {
        // Changes only the alpha and keeps the label's RGB.
        APPoints.color = new Color(APPoints.color.r, APPoints.color.g, APPoints.color.b, alpha);
    }
    void APDiffColorUpdate(float alpha) {
        APDiff.color = new Color(APDiff.color.r, APDiff.color.g, APDiff.color.b, alpha);
    }
    #endregion
    ////////////////////////////
    //
    //bgFader before round start / end
    //
    //////////////////////////
    public static void Fade() {
        // Needs a live instance, because this helper reads it without a null check.
        instance.StartCoroutine(instance._fadeAndUnfade());
    }

    /// <summary>
    /// Timeline: the fader tweens to 0.5 alpha over 0.25 seconds and stays until 2.5 seconds. It
    /// then tweens to 0 over 0.25 seconds and is deactivated at about 2.75 seconds.
    /// </summary>
    IEnumerator _fadeAndUnfade() {
        bgFader.gameObject.SetActive(true);
        TweenAlpha.Begin(bgFader.gameObject, .25f, .5f);
        yield return new WaitForSeconds(2.5f);
        TweenAlpha.Begin(bgFader.gameObject, .25f, 0f);
        yield return new WaitForSeconds(0.25f);
        bgFader.gameObject.SetActive(false);
    }

    /// <summary>
    /// This call asks each of the characters for their associated status effects.
    /// </summary>
    public static void UpdateAllStatusEffects() {
        // Uses BattleManager.Instance directly and skips characters that have no icon.
        foreach (var cm in BattleManager.Instance.CharacterManagers) {
            if (cm != null && cm.UIBattleCharacterNode != null) {
                cm.UIBattleCharacterNode.UpdateStatusEffect();
            }
        }
    }

    #region EMOTES FOR BATTLE
    /// <summary>
    /// Must be run with StartCoroutine. The button disappears for 5 seconds and then returns with a
    /// punch-scale to draw attention.
    /// </summary>
    public IEnumerator StartEmoteDelay() {
        EmoteButton.SetActive(false);
        yield return new WaitForSeconds(5f);
        EmoteButton.SetActive(true);
        iTween.PunchScale(EmoteButton, new Vector3(1,1,0),1);
    }

    #endregion

    #region provoke
    private void ClearProvokeMaterial(bool selective) {
        // Selective mode acts only when a character was last selected. It clears its forced
        // target's shader, or every character's shader when it has no forced target. For example,
        // if the last selection is forced onto X, only X is cleared and the others stay marked.
        if (selective) {
            foreach (CharacterManager c in bm.CharacterManagers) {
                if (CharacterManager.lastSelected != null) {
                    if (CharacterManager.lastSelected._TargetOverride == c) {
                        CleanupProvoke(c);
                    } else if (CharacterManager.lastSelected._TargetOverride == null) {
                        CleanupProvoke(c);
                    }
                }
            }
        } else {
            foreach (CharacterManager c in bm.CharacterManagers) {
                CleanupProvoke(c);
            }
        }
    }

    private void CleanupProvoke(CharacterManager cm) {
        if (cm == null || cm.WorldObject == null) {
            return;
        }
        CharacterShaderSwap swap = cm.WorldObject.GetComponent<CharacterShaderSwap>();
        // Only a provoke swap is removed. GetComponent returns one CharacterShaderSwap, so a swap
        // of another type leaves the character untouched.
        if (swap != null && swap.type == EffectTypes.BeProvoked) {
            Destroy(swap);
        }
    }
    #endregion
}
