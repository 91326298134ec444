/*
 * Runs the battle screen's heads-up display: team grids and health bars, turn buttons, AP readout,
 * ability bar, shot clock, horde counters, banners and floating combat text. Awake subscribes to
 * the static BattleEvents, builds the flags, names and music, and queues every team for a grid
 * rebuild that Update performs a frame later. OnDestroy removes the same subscriptions. Turn and
 * round events show or hide the player's controls. Selecting a caster rebuilds the ability bar
 * through a coroutine guarded by isRebuildingAbilities. Floating text either starts at once or
 * waits in PendingFloatingTextObjects until an ability, impact, turn or round event releases it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;
using UnityEngine.UI;

//==================================================================================================
///	<summary>
///	BattleHUD Class
/// </summary>
//==================================================================================================
public class BattleHUD : UI_Menu
{
    //==============================================================================================
    #region Public Fields

    public static BattleHUD ActiveInstance = null;
    
    // Containers
    public GameObject Content;
    
    /// <summary>
    /// Hidden prototypes that are cloned at run time. Each clone is parented beside its template
    /// and copies the template's local transform, so the templates' placement in the scene sets
    /// where clones appear.
    /// </summary>
    public GameObject PlayerCharacterTemplate;
    public GameObject OpponentCharacterTemplate;
    public GameObject HealthBarTemplate;
    public GameObject FloatingTextTemplate;
    /// <summary>
    /// Banner prototype that ShowAndFadeText_routine clones once per message. The template itself
    /// is switched off in Awake and is never shown.
    /// </summary>
    public GameObject BattleStateTextContainer;
    public GameObject ChatButton;
    public GameObject EmoteButton;
    public GameObject HelpButton;

    /// <summary>
    /// Controls the local player can use on their own turn. OnRoundStartIn enables them only for
    /// the local account, and HidePlayerUIButtons switches most of them off again when a round or
    /// battle ends or an ability is confirmed.
    /// </summary>
    public GameObject PlayerButtonsContainer;
    public GameObject APContainer;
    public GameObject AbilityContainer;
    public GameObject ShotClockContainer;
    public GameObject ForfeitButton;
    public GameObject EndTurnButton;
    public GameObject SuddenDeath_Container;

    /// <summary>
    /// Parent objects for the layered alliance flags. Awake turns on only the player's flag, and
    /// only in alliance horde or boss battles.
    /// </summary>
    public GameObject PlayerAllianceFlag;
    public GameObject OpponentAllianceFlag;

    /// <summary>
    /// The three layers that DisplayUtils.SetAllianceFlag fills from the alliance's FlagData.
    /// </summary>
    public RawImage PlayerAllianceFlag_Primary;
    public RawImage PlayerAllianceFlag_Secondary;
    public RawImage PlayerAllianceFlag_Tertiary;

    public RawImage OpponentAllianceFlag_Primary;
    public RawImage OpponentAllianceFlag_Secondary;
    public RawImage OpponentAllianceFlag_Tertiary;

    /// <summary>
    /// Anchors that DisplayUtils.LoadEmote places emotes under. OnDisplayEmote picks one by
    /// comparing the sender with the local account.
    /// </summary>
    public Transform PlayerEmote;
    public Transform OpponentEmote;

    /// <summary>
    /// Grid parents that RebuildTeam clears before it adds fresh character nodes. The local
    /// account's team uses PlayerTeamGrid and every other team ID uses OpponentTeamGrid.
    /// </summary>
    public GameObject PlayerTeamGrid;
    public GameObject OpponentTeamGrid;

    public LocalizedText PlayerName;
    public LocalizedText OpponentName;
    public LocalizedText PlayerHorde;
    public LocalizedText OpponentHorde;

    /// <summary>
    /// RoundText is hidden in tutorial and alliance battles. ShotclockText is rewritten every
    /// second by RunShotClock.
    /// </summary>
    public LocalizedText RoundText;
    public LocalizedText ShotclockText;
    /// <summary>
    /// APPoints holds the live AP value. APDiff briefly replaces it to show an ability's cost, then
    /// ShowAPDiffComplete swaps them back.
    /// </summary>
    public LocalizedText APDiff;
    public LocalizedText APPoints;
    public LocalizedText SuddenDeath_Multiplier;

    public RawImage PlayerTitle;
    public RawImage OpponentTitle;

    /// <summary>
    /// Shown in place of OpponentTitle while the opponent is disconnected. The two are always
    /// switched as a pair.
    /// </summary>
    public Image OpponentDisconnectedFlag;

    public Image TeamIndicatorOpponent;
    public Image TeamIndicatorPlayer;

    public Image APBackground;

    /// <summary>
    /// Filled from BattleManager.BattleBoosts at the local turn start, and hidden again by
    /// HidePlayerUIButtons.
    /// </summary>
    public BattleAbilityNode BattleBoostButton;
    /// <summary>
    /// AbilityGrid is cleared on each caster change, while AbilityTemplate is passed as an
    /// exception so the prototype survives the clear.
    /// </summary>
    public GameObject AbilityGrid;
    public GameObject AbilityTemplate;

    /// <summary>
    /// Debug-only controls for the timescale cycle and the bot toggle. Awake hides the DebugButtons
    /// root.
    /// </summary>
    public GameObject DebugButtons;
    public LocalizedText TimeMultipler;
    public Image TimeScaleGlow;
    public Image DebugBotToggle_Play;
    public Image DebugBotToggle_Pause;

    /// <summary>
    /// The player-facing bot toggle. Its Play and Pause images are set in step with the debug pair
    /// by SetAutoplayMode.
    /// </summary>
    public GameObject BotToggle;
    public Image BotToggle_Play;
    public Image BotToggle_Pause;

    #endregion
    
    //==============================================================================================
    #region Private Fields
    
    // Cached Data
    private CharacterManager LastSelectedCaster;

    // Flow Control
    private bool isWaitingOnSequence = false;
    /// <summary>
    /// True while ActivateAbilityUI runs. It makes OnCasterSelected skip starting a second rebuild
    /// on top of one already in progress.
    /// </summary>
    private bool isRebuildingAbilities = false;
    /// <summary>
    /// Counts untargeted floating texts that are currently waiting or on screen. LoadFloatingText
    /// uses it to stagger them by 0.5 seconds each, and decrements it, never below zero, when a
    /// text finishes.
    /// </summary>
    private int floatingObjects = 0; // Prevent text overlap

    /// <summary>
    /// Text requests whose trigger is not Immediate. They sit here until a matching event handler
    /// starts LoadFloatingText for them, and that coroutine removes its own entry.
    /// </summary>
    private List<TextTransitionData> PendingFloatingTextObjects = new List<TextTransitionData>();
    
    /// <summary>
    /// A one-at-a-time gate for centre banners. ShowAndFadeText_routine waits while it is false,
    /// clears it when it starts showing a banner, and sets it again one second into the display.
    /// </summary>
    private bool readyToShowQueuedText = true;

    /// <summary>
    /// Current step of the debug timescale cycle. The values are only ever assigned exactly, so the
    /// equality tests in OnTimescaleTapped match.
    /// </summary>
    private float DebugTimeMultiplier = 1f;

    /// <summary>
    /// Static flag set to true when an ability is confirmed and when the shot clock hands the turn
    /// to the AI.
    /// </summary>
    public static bool IgnorePlayerInputs = false;

    #endregion

    //==============================================================================================
    /// <summary>
    ///     Show the screen if active.
    /// </summary>
    public static void Show()
    {
        // Keeps a second HUD from being displayed while one already exists, because Awake assigns
        // ActiveInstance as soon as a HUD is created.
        if (ActiveInstance != null) return;
        Display("BattleHUD", false);
    }

	//==============================================================================================
	/// <summary>
	/// Set the mode of the local player
	/// </summary>
	/// <param name="isActive"></param>
	private void SetAutoplayMode(bool isActive)
	{
        // When autoplay is on, the Pause icon shows and Play hides, on both the player and the
        // debug toggles.
        BotToggle_Play.enabled = !isActive;
        BotToggle_Pause.enabled = isActive;

        DebugBotToggle_Play.enabled = !isActive;
        DebugBotToggle_Pause.enabled = isActive;

        BattleManager.SetBotModeForAccount(Account.AccountID, isActive);
        // Saves the choice separately for each battle type under "lapm" followed by the numeric
        // BattleType. UpdateBotToggleDisplay reads the same key back at the next local turn start.
        PlayerPrefs.SetInt("lapm" + ((int)BattleSystem.CurrentBattle.BattleData.BattleType).ToString(), isActive ? 1 : 0);
    }

	//==============================================================================================
	/// <summary>
	/// Update display elements for bot toggle
	/// </summary>
	/// <param name="enabled"></param>
	void UpdateBotToggleDisplay(bool enabled)
	{
		// Called with false, this only hides the toggle and leaves the bot mode unchanged.
		if(!enabled)
		{
            BotToggle.SetActive(false);
            return;
        }

        // The toggle is offered only in these five battle types. For them the saved per-type
        // setting is reapplied on every local turn start.
        if (BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryMission ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryBosses ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.PlayerBattle ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.AllianceBoss ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.AllianceHorde)
        {
            string key = "lapm" + ((int)BattleSystem.CurrentBattle.BattleData.BattleType).ToString();
            // Writing 0 the first time a type is seen means autoplay starts switched off until the
            // player turns it on.
            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 0);
            }

            SetAutoplayMode(PlayerPrefs.GetInt(key) == 1);
            BotToggle.SetActive(true);
        }
        else//this is a un supported button
		{
            // In every other battle type, bot mode is forced off before the toggle is hidden, so a
            // saved value never carries over.
            SetAutoplayMode(false);
            BotToggle.SetActive(false);
        }
	}

	//==============================================================================================
	/// <summary>
	/// Initialize the screen.
	/// </summary>
	protected override void Awake()
    {
        // The base setup runs before any subscription, so the menu is initialised before
        // BattleEvents can reach these handlers.
        base.Awake();

        // Published before the event handlers and coroutines start, because the static
        // ShowTextTransition helpers and Show() both depend on ActiveInstance.
        ActiveInstance = this;

        // BattleEvents is reached through its type name, so these are static events. Each handler
        // added here is removed in OnDestroy, otherwise the events would keep calling a destroyed
        // HUD.
        BattleEvents.OnCharacterAddedToTeam += OnCharacterAddedToTeam;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;

        BattleEvents.OnBattleStartOut += OnBattleStartOut;
        BattleEvents.OnBattleEndIn += OnBattleEndIn;

        BattleEvents.OnRoundStartIn += OnRoundStartIn;
        BattleEvents.OnRoundStartOut += OnRoundStartOut;

        BattleEvents.OnTurnStartOut += OnTurnStartOut;
        BattleEvents.OnAPModified += OnAPModified;

        BattleEvents.OnCharacterSelected += OnCharacterSelected;
        BattleEvents.OnCasterSelected += OnCasterSelected;
        BattleEvents.OnTargetSelected += OnTargetSelected;

        BattleEvents.OnAbilitySelected += OnAbilitySelected;
        BattleEvents.OnAbilityConfirmed += OnAbilityConfirmed;
        BattleEvents.OnAbilityActivated += OnAbilityActivated;

        BattleEvents.OnForfeit += OnForfeit;

        BattleEvents.OnPlayerDisconnected += OnPlayerDisconnected;
        BattleEvents.OnPlayerReconnected += OnPlayerReconnected;

        BattleEvents.OnDisplayEmote += OnDisplayEmote;

        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
        BattleEvents.OnVisualImpact += OnVisualImpact;
        BattleEvents.OnTurnEndIn += OnTurnEndIn;
        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnRoundEndOut += OnRoundEndOut;

        // Every optional panel and template starts hidden. Turn, round and battle-start events
        // turn each one on later.
        DebugButtons.SetActive(false);
        PlayerCharacterTemplate.SetActive(false);
        OpponentCharacterTemplate.SetActive(false);
        HealthBarTemplate.SetActive(false);
        PlayerButtonsContainer.SetActive(false);
        AbilityContainer.SetActive(false);
        BattleBoostButton.gameObject.SetActive(false);
        ShotClockContainer.SetActive(false);
        BattleStateTextContainer.gameObject.SetActive(false);
        APContainer.gameObject.SetActive(false);
        BotToggle.SetActive(false);
        EmoteButton.SetActive(false);
        ChatButton.SetActive(false);
        HelpButton.SetActive(false);
        AbilityTemplate.SetActive(false);
        SuddenDeath_Container.SetActive(false);
        FloatingTextTemplate.SetActive(false);
        EndTurnButton.SetActive(false);
        ForfeitButton.SetActive(false);
        readyToShowQueuedText = true;

        // debug
        APDiff.gameObject.SetActive(false);
        OpponentDisconnectedFlag.enabled = false;

        // Build Teams
        foreach (int teamID in BattleSystem.CurrentBattle.BattleData.Players.Keys)
        {
            // Only queues the team IDs. The actual grid rebuild happens in the next Update.
            TeamNeedsRebuilding(teamID);
        }

        // Alliance horde and boss battles show the player's alliance flag instead of a battle-flag
        // title, but only when the account has an alliance. Without one they fall through to the
        // ordinary title display.
        if ((BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.AllianceHorde ||
            BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.AllianceBoss) &&
            Account.Alliance != null)
        {
            PlayerAllianceFlag.SetActive(true);
            OpponentAllianceFlag.SetActive(false);

            PlayerTitle.enabled = false;
            // The opponent keeps its battle-flag icon in alliance battles. OpponentTitle is not
            // explicitly enabled on this path.
            DisplayUtils.SetBattleFlagIcon(BattleSystem.CurrentBattle.BattleData.GetOpponentAccount().BattleFlagID, OpponentTitle);

            DisplayUtils.SetAllianceFlag(Account.Alliance.FlagData, PlayerAllianceFlag_Primary, PlayerAllianceFlag_Secondary, PlayerAllianceFlag_Tertiary);
        }
        else
        {
            PlayerAllianceFlag.SetActive(false);
            OpponentAllianceFlag.SetActive(false);

            PlayerTitle.enabled = true;
            OpponentTitle.enabled = true;
            DisplayUtils.SetBattleFlagIcon(BattleSystem.CurrentBattle.BattleData.GetPlayerAccount().BattleFlagID, PlayerTitle);
            DisplayUtils.SetBattleFlagIcon(BattleSystem.CurrentBattle.BattleData.GetOpponentAccount().BattleFlagID, OpponentTitle);
        }

        // Both turn indicators stay off until OnRoundStartIn decides whose turn it is.
        TeamIndicatorOpponent.enabled = false;
        TeamIndicatorPlayer.enabled = false;

        OpponentName.SetText(
            BattleSystem.CurrentBattle.BattleData.GetOpponentAccount().Name,
            BattleSystem.CurrentBattle.BattleData.GetOpponentAccount().NameLanguageId);

        PlayerName.SetText(
            BattleSystem.CurrentBattle.BattleData.GetPlayerAccount().Name,
            BattleSystem.CurrentBattle.BattleData.GetPlayerAccount().NameLanguageId);

        GameObject musicObject = null;

        // Horde and boss battles each load a fixed sound package. Every other battle type loads a
        // numbered combatmusic package.
        if (BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.AllianceHorde)
        {
            musicObject = (GameObject)Resources.Load("Audio/SoundPackages/hordemusic",
                typeof(GameObject));
        }
        else if (BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.AllianceBoss)
        {
            musicObject = (GameObject)Resources.Load("Audio/SoundPackages/bossmusic",
                typeof(GameObject));
        }
        else
        {
            // The number picked here fills the {0} in the package path, for example
            // "combatmusic2".
            int i = MathUtils.GetRandomInt(1, 4);
            musicObject = (GameObject)Resources.Load(string.Format("Audio/SoundPackages/combatmusic{0}", i),
                typeof(GameObject));
        }

        // If Resources.Load finds no package, no music object is created. The clone is parented to
        // the HUD, so Unity destroys it together with the HUD.
        if (musicObject != null)
        {
            GameObject copy = Instantiate(musicObject);
            Transform copyTransform = copy.transform;
            copyTransform.SetParent(gameObject.transform);
            copyTransform.localPosition = Vector3.zero;
            copyTransform.localScale = Vector3.one;
            copyTransform.localRotation = Quaternion.identity;
        }

        // A single space rather than an empty string fills the horde labels until
        // UpdateHordeCounters writes its first value.
        PlayerHorde.SetText(" ");
        OpponentHorde.SetText(" ");
        TimeScaleGlow.enabled = false;
        TimeMultipler.SetText("1");
        // The horde counter loop starts here and refreshes once a second for the life of the HUD.
        StartCoroutine(UpdateHordeCounters());

        // Raised last, once all the setup above has finished.
        BattleManager.Instance.BattleHUDInitialized = true;
    }

    //==============================================================================================
    /// <summary>
    /// Handle Destruction
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Restores normal speed so a debug multiplier chosen in OnTimescaleTapped does not outlive
        // the battle screen.
        TimeManager.SetTimescale(1f);

        // Mirrors the subscriptions in Awake one for one. A handler added there but not removed
        // here would stay attached to the static event.
        BattleEvents.OnCharacterAddedToTeam -= OnCharacterAddedToTeam;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;

        BattleEvents.OnBattleStartOut -= OnBattleStartOut;
        BattleEvents.OnBattleEndIn -= OnBattleEndIn;

        BattleEvents.OnRoundStartIn -= OnRoundStartIn;
        BattleEvents.OnRoundStartOut -= OnRoundStartOut;

        BattleEvents.OnTurnStartOut -= OnTurnStartOut;
        BattleEvents.OnAPModified -= OnAPModified;

        BattleEvents.OnCharacterSelected -= OnCharacterSelected;
        BattleEvents.OnCasterSelected -= OnCasterSelected;
        BattleEvents.OnTargetSelected -= OnTargetSelected;

        BattleEvents.OnAbilitySelected -= OnAbilitySelected;
        BattleEvents.OnAbilityConfirmed -= OnAbilityConfirmed;
        BattleEvents.OnAbilityActivated -= OnAbilityActivated;

        BattleEvents.OnForfeit -= OnForfeit;

        BattleEvents.OnPlayerDisconnected -= OnPlayerDisconnected;
        BattleEvents.OnPlayerReconnected -= OnPlayerReconnected;

        BattleEvents.OnDisplayEmote -= OnDisplayEmote;

        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
        BattleEvents.OnTurnEndIn -= OnTurnEndIn;
        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnRoundEndOut -= OnRoundEndOut;

        // Cancels the asset and bundle loads that AssetManager still has in progress.
        AssetManager.CancelAllAssetLoads();
        AssetManager.CancelAllBundleLoads();
    }

    //==============================================================================================
    /// <summary>
    ///     Update the state of the HUD.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Most frames return here, because the list is only filled by Awake and by
        // OnCharacterAddedToTeam.
        if (teamsToRebuild.Count <= 0) return;

        // Rebuilding needs to happen on the game scene
        foreach (int teamID in teamsToRebuild)
        {
            RebuildTeam(teamID);
        }

        // Cleared after the loop rather than inside it, so the list is not changed while it is
        // being enumerated.
        teamsToRebuild.Clear();
    }

    //==============================================================================================
    #region UI Events

    //==============================================================================================
    /// <summary>
    ///     The Forfeit button has been tapped.
    /// </summary>
    public void OnForfeitTapped()
    {
        // Clears every character click state before the modal opens. ForfeitConfirmed runs only if
        // the player confirms.
        ClickableCharacter.ClickAllOff();
        ModalForfeitMatch.Show(ForfeitConfirmed);
    }

    //==============================================================================================
    /// <summary>
    ///     The End Turn button has been tapped.
    /// </summary>
    public void OnEndTurnTapped()
    {
        ClickableCharacter.ClickAllOff();

        // When the current AP still equals TotalAP, the end-turn request goes through
        // ModalEndTurn, which receives RequestEndRound as its callback. Otherwise the request is
        // sent straight away.
        if (BattleManager.Instance.TotalAP == BattleManager.Instance.AP)
        {
            ModalEndTurn.Show(BattleManager.RequestEndRound);
        }
        else
        {
            BattleManager.RequestEndRound();
        }
    }

    //==============================================================================================
    /// <summary>
    /// The Emote button has been tapped.
    /// </summary>
    public void OnEmoteTapped()
    {
		EmoteMenu.Show();
    }

    //==============================================================================================
    /// <summary>
    /// The Help button has been tapped.
    /// </summary>
    public void OnHelpTapped()
    {
        HelpOverlay_BattleHUD.Show();
    }

    //==============================================================================================
    /// <summary>
    /// The Player has tapped on a status effect icon.
    /// </summary>
    /// <param name="node">The StatusEffectIcon that was tapped (trying to get the BattleStatusEffectNode from.</param>
    public void OnStatusEffectTapped(GameObject node)
    {
		// The tapped object must carry a BattleStatusEffectNode. If it doesn't, only a log line is
		// written and no tooltip appears.
		BattleStatusEffectNode statusEffectNode = node.GetComponent<BattleStatusEffectNode>();
		if (statusEffectNode != null)
		{
			Tooltip.ShowStatusEffectTooltip(statusEffectNode, node.transform.position);
		}
		else
		{
			Debug.Log("Didn't properly get component of StatusEffectIcon");
		}
        
    }

    //==============================================================================================
    /// <summary>
    /// The Chat button has been tapped.
    /// </summary>
    public void OnChatTapped()
    {
        ChatMenu.Show();
    }

    //==============================================================================================
    /// <summary>
    /// The debug timescale button has been tapped.
    /// </summary>
    public void OnTimescaleTapped()
    {
        // Each tap moves one step through 1 → 2 → 10 → 50 → 0.1 → 0.5 → 1. Any value outside this
        // set matches no branch, so the tap would do nothing.
        if (DebugTimeMultiplier == 1f)
        {
            DebugTimeMultiplier = 2f;
            TimeMultipler.SetText("2");
            TimeScaleGlow.enabled = true;
            // The timescale is set back to 1 before each MultiplyTimescale call, so every step
            // starts from a scale of 1 and not from the previous step's value.
            TimeManager.SetTimescale(1f);
            TimeManager.MultiplyTimescale(2f, 0f);
        }
        else if (DebugTimeMultiplier == 2f)
        {
            DebugTimeMultiplier = 10f;
            TimeMultipler.SetText("10");
            TimeScaleGlow.enabled = true;
            TimeManager.SetTimescale(1f);
            TimeManager.MultiplyTimescale(10f, 0f);
        }
        else if (DebugTimeMultiplier == 10f)
        {
            DebugTimeMultiplier = 50f;
            TimeMultipler.SetText("50");
            TimeScaleGlow.enabled = true;
            TimeManager.SetTimescale(1f);
            TimeManager.MultiplyTimescale(50f, 0f);
        }
        else if (DebugTimeMultiplier == 50f)
        {
            DebugTimeMultiplier = 0.1f;
            TimeMultipler.SetText("0.1");
            TimeScaleGlow.enabled = true;
            TimeManager.SetTimescale(1f);
            TimeManager.MultiplyTimescale(0.1f, 0f);
        }
        else if (DebugTimeMultiplier == 0.1f)
        {
            DebugTimeMultiplier = 0.5f;
            TimeMultipler.SetText("0.5");
            TimeScaleGlow.enabled = true;
            TimeManager.SetTimescale(1f);
            TimeManager.MultiplyTimescale(0.5f, 0f);
        }
		else if (DebugTimeMultiplier == 0.5f)
        {
            // Returning to 1 needs no multiply call, and the glow is switched off to show normal
            // speed.
            DebugTimeMultiplier = 1f;
            TimeMultipler.SetText("1");
            TimeScaleGlow.enabled = false;
            TimeManager.SetTimescale(1f);
        }
    }

	//==============================================================================================
	/// <summary>
	/// Tapped on debug botplay button
	/// </summary>
	public void OnToggleAITapped()
    {
        // Reads the player account's IsBot flag and passes the opposite to SetAutoplayMode, which
        // also updates the icons and the saved per-type preference.
        SetAutoplayMode(!BattleSystem.CurrentBattle.BattleData.GetPlayerAccount().IsBot);
    }

    #endregion

    //==============================================================================================
    #region Event Handlers

    //==============================================================================================
    //==============================================================================================
    /// <summary>
    /// A character was added to the battle.
    /// </summary>
    /// <param name="character">The character to setup display data.</param>
    private void OnCharacterAddedToTeam(CharacterManager character)
    {
        // A null character is ignored. Otherwise only its team is queued, and Update rebuilds it
        // next frame.
        if (character == null) return;

        // Rebuilding needs to happen on the game scene
        TeamNeedsRebuilding(character.TeamId);
    }

    //==============================================================================================
    /// <summary>
    /// A character has been loaded.
    /// </summary>
    /// <param name="character">The character that was loaded.</param>
    private void OnCharacterLoaded(CharacterManager character)
    {
        if (character == null) return;
    }

    //==============================================================================================
    /// <summary>
    /// Turn has started outward
    /// </summary>
    void OnTurnStartOut()
    {
        // Returns quietly if the battle, its data, the manager or the active team is not there
        // yet.
        if (BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleData == null 
            || BattleManager.Instance == null || BattleManager.Instance.ActiveTeam == null)
            return;

        // Everything below applies only when the local account is the active team. Team IDs are
        // compared directly with account IDs throughout this class.
        if (BattleSystem.CurrentBattle.BattleData.ActiveTeamId != Account.AccountID) return;

        // Tutorial battles never show the End Turn or Forfeit buttons.
        if (BattleSystem.CurrentBattle.BattleData.BattleType != BattleTypes.Tutorial)
        {
            EndTurnButton.SetActive(true);

            // On difficulty 1 story missions, Forfeit is hidden for the listed mission IDs and
            // shown for all others.
            if (BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.StoryMission &&
                BattleSystem.CurrentBattle.BattleData.Difficulty == 1 &&
                (BattleSystem.CurrentBattle.BattleData.MissionID == 1 ||
                BattleSystem.CurrentBattle.BattleData.MissionID == 2 ||
                BattleSystem.CurrentBattle.BattleData.MissionID == 3 ||
                BattleSystem.CurrentBattle.BattleData.MissionID == 6 ||
                BattleSystem.CurrentBattle.BattleData.MissionID == 8 ||
                BattleSystem.CurrentBattle.BattleData.MissionID == 9))
            {
                ForfeitButton.SetActive(false);
            }
            else
            {
                ForfeitButton.SetActive(true);
            }
        }

        // The boost button appears only when the active team has a boost ID above zero, has not
        // consumed it, and the manager holds a boost ability for the local account.
        if (BattleManager.Instance.ActiveTeam.BattleBoostID > 0 && !BattleManager.Instance.ActiveTeam.BattleBoostConsumed && 
            BattleManager.Instance.BattleBoosts.ContainsKey(Account.AccountID))
        {
            BattleAbility battleBoostAbility = BattleManager.Instance.BattleBoosts[Account.AccountID];

            if (battleBoostAbility != null)
            {
                BattleBoostButton.Init(battleBoostAbility);
                BattleBoostButton.gameObject.SetActive(true);
            }
        }
        else
        {
            BattleBoostButton.gameObject.SetActive(false);
        }

        // Rounds 1 and 2 give a flat 30 seconds. Later rounds give 15 seconds plus one per living
        // member, so a team with 4 survivors gets 19 seconds.
        if (BattleSystem.CurrentBattle.BattleData.HasShotClock)
        {
            if (BattleSystem.CurrentBattle.BattleData.CurrentRoundNumber <= 2)
            {
                StartCoroutine(RunShotClock(30));
            }
            else
            {
                StartCoroutine(RunShotClock(15 + BattleManager.Instance.ActiveTeam.Team.GetLivingMembers()));
            }
        }

        // With no AI for the account, no caster is preselected and the bot toggle is not refreshed
        // this turn.
        AI ai = AI.GetAIForAccount(Account.AccountID);

        if (ai == null) return;

        // The last caster is kept only if the AI still allows that character. Otherwise the AI's
        // default character is looked up and used.
        if (LastSelectedCaster == null ||
            !ai.CanUseCharacter(LastSelectedCaster, true))
        {
            LastSelectedCaster = BattleManager.GetCharacterManager(ai.GetDefaultCharacter(true));
        }

        BattleManager.SelectCaster(LastSelectedCaster);
        // Runs every local turn start, so the bot mode saved for this battle type is reapplied
        // each turn.
        UpdateBotToggleDisplay(true);
    }

    //==============================================================================================
    /// <summary>
    /// Turn ended in
    /// </summary>
    void OnTurnEndIn()
    {
        // Handle any pending text objects that match the trigger type
        foreach (var textObject in PendingFloatingTextObjects.ToList())
        {
            // The OnRoundEnd trigger is released here, at the turn end. ToList iterates over a
            // copy because LoadFloatingText removes its entry from PendingFloatingTextObjects
            // before its first yield, which would change the list during the loop.
            if (textObject.Trigger != QueuedTextTriggers.OnRoundEnd) continue;

            StartCoroutine(LoadFloatingText(textObject));
        }
    }

    //==============================================================================================
    /// <summary>
    /// Round ended in
    /// </summary>
    void OnRoundEndIn(int round)
	{
        // Takes the player's controls away as soon as the round starts to close.
        HidePlayerUIButtons();
    }

    //==============================================================================================
    /// <summary>
    /// Round ended out
    /// </summary>
    void OnRoundEndOut(int round)
    {
        // Handle any pending text objects (typically attacks that killed the last target)
        foreach (var textObject in PendingFloatingTextObjects.ToList())
        {
            // Every pending text is released here, whatever its trigger, so nothing stays queued
            // past the end of a round.
            StartCoroutine(LoadFloatingText(textObject));
        }
    }

    //==============================================================================================
    /// <summary>
    /// Called when a character has been selected
    /// </summary>
    /// <param name="selected"></param>
    void OnCharacterSelected(CharacterManager selected)
    {
    }

    //==============================================================================================
    /// <summary>
    ///     Called when a character has been selected as the caster.
    /// </summary>
    /// <param name="character"></param>
    void OnCasterSelected(CharacterManager character)
    {
        // Provoke highlighting is cleared on every character first. CheckForProvokeTargets then
        // reapplies it for the new caster.
        foreach (var cm in BattleManager.Instance.CharacterManagers)
        {
            CharacterShaderSwap.Remove(cm, ShaderSwapTypes.Provoke);
        }

        // Selections made during the other side's turn change nothing but the highlight reset
        // above.
        if (BattleManager.Instance.ActiveTeamId != Account.AccountID)
        {
            return;
        }

        // A null caster while it is the local turn just hides the ability bar.
        if (character == null)
        {
            HideAbilityUI();
            return;
        }

        if (character.TeamId != Account.AccountID)
        {
            return;
        }

        // Remembered so that OnTurnStartOut can reselect this caster next turn if the AI still
        // allows it.
        LastSelectedCaster = character;
        CheckForProvokeTargets(character);

        // Only rebuild if we're not already in the middle of rebuilding (ie. a step earlier during an ability use)
        if (!isRebuildingAbilities)
        {
            // Set before the coroutine starts. ActivateAbilityUI clears the flag again after its
            // final frame waits.
            isRebuildingAbilities = true;
            StartCoroutine(ActivateAbilityUI(character));
        }
    }

    //==============================================================================================
    void OnTargetSelected(CharacterManager character)
	{
    }

    //==============================================================================================
    /// <summary>
    /// Handle an ability selection
    /// </summary>
    /// <param name="ability">The selected ability.</param>
    void OnAbilitySelected(BattleAbility ability)
    {
        // Any running AP pulse is stopped first, so deselecting (a null ability) also stops the
        // pulse.
        LeanTween.cancel(APPoints.gameObject);

        // Wait until we select an ability to do UI Animations, removes lag for performing caster selection UI animations
        if(ability == null)
        {
            return;
        }

        // Provoke highlighting is refreshed for the ability's owner even when the checks below
        // return early.
        CheckForProvokeTargets(ability.SourceCharacter);

        // The AP pulse is shown only after the battle has started and only on the local turn.
        if (!BattleSystem.CurrentBattle.BattleStarted) return;

        if (BattleSystem.CurrentBattle.BattleData.ActiveTeamId != Account.AccountID) return;

        AI ai = AI.GetAIForAccount(ability.TeamId);

        // The pulse is reserved for abilities the AI reports as usable. This relies on an AI
        // existing for the ability's team.
        if (!ai.CanUseAbility(ability)) return;

        // The scale is reset to 1 before the tween starts so the pulse always grows from the base
        // size. A loop count of -1 makes it ping-pong between 1 and 1.2 until the next cancel.
        APPoints.transform.localScale = new Vector3(1f, 1f, 1f);
        LeanTween.scale(APPoints.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.3f).setLoopPingPong().setLoopCount(-1);
    }

    //==============================================================================================
    /// <summary>
    ///     The current ability has been confirmed.
    /// </summary>
    void OnAbilityConfirmed(BattleAbility ability)
    {
        // A null confirmation changes nothing. Otherwise the controls hide and further player
        // input is flagged to be ignored.
        if (ability == null) return;
        HidePlayerUIButtons();

        IgnorePlayerInputs = true;
        if (ability.APCost > 0)
        {
            // Free abilities show no cost. For others, localized string 255 is formatted with the
            // AP cost and flashed through ShowAPDiff.
            ShowAPDiff(Localization.GetString(255, ability.APCost));
        }
    }

    //==============================================================================================
    /// <summary>
    /// Handle the out portion of a battle start
    /// </summary>
    void OnBattleStartOut()
    {
        // Runs as a coroutine because the start sequence waits on timers, dialogues and intro
        // animations.
        StartCoroutine(BattleStartOutSequence());
    }

    //==============================================================================================
    /// <summary>
    /// Handle the in portion of battle end.
    /// </summary>
    void OnBattleEndIn()
    {
        HidePlayerUIButtons();
    }

    //==============================================================================================
    /// <summary>
    /// Handle opponent disconnected
    /// </summary>
    /// <param name="accountId"></param>
    void OnPlayerDisconnected(int accountId)
    {
        // Disconnects of the local account are ignored. Only the opponent's flag is shown,
        // replacing their title.
        if (accountId == Account.AccountID) return;

        OpponentDisconnectedFlag.enabled = true;
        OpponentTitle.enabled = false;
        LeanTween.punchScale(OpponentDisconnectedFlag.gameObject, 0.05f, 1f);
    }

    //==============================================================================================
    /// <summary>
    /// Handle reconnect
    /// </summary>
    /// <param name="accountId"></param>
    void OnPlayerReconnected(int accountId)
    {
        // Undoes OnPlayerDisconnected, and punches the title rather than the flag.
        if (accountId == Account.AccountID) return;

        OpponentDisconnectedFlag.enabled = false;
        OpponentTitle.enabled = true;
        LeanTween.punchScale(OpponentTitle.gameObject, 0.05f, 1f);
    }

    //==============================================================================================
    /// <summary>
    /// Handle an AP modification.
    /// </summary>
    /// <param name="newAP">The new AP value.</param>
    void OnAPModified(int newAP)
    {
        // Only writes the number. The pulse and the cost flash are handled by OnAbilitySelected
        // and ShowAPDiff.
        APPoints.SetText(newAP.ToString());
    }

    //==============================================================================================
    /// <summary>
    ///     Show the popup text for a battle boost when the appropriate ability is activated.
    /// </summary>
    void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
    {
        // Only battle boost abilities show a popup. Every other activation is ignored here.
        if (!ability.IsBattleBoost) return;

        ShowPopupText(Localization.GetString(4816));
    }
        
    //==============================================================================================
    /// <summary>
    /// Called for a round start in.
    /// </summary>
    void OnRoundStartIn(int AccountRefID)
    {
        // Round starts that arrive before the battle has begun leave the HUD unchanged.
        if (!BattleSystem.CurrentBattle.BattleStarted) return;

        APContainer.gameObject.SetActive(true);

        // AccountRefID is the team whose round is starting. The local account gets its controls
        // and the player AP sprite, and any other team gets the opponent sprite with the controls
        // hidden.
        if (AccountRefID == Account.AccountID)
        {
            TeamIndicatorPlayer.enabled = true;
            TeamIndicatorOpponent.enabled = false;
            PlayerButtonsContainer.SetActive(true);
            APBackground.sprite = SpriteMap.GetSprite("AP_Button");
        }
        else
        {
            TeamIndicatorPlayer.enabled = false;
            TeamIndicatorOpponent.enabled = true;
            PlayerButtonsContainer.SetActive(false);
            APBackground.sprite = SpriteMap.GetSprite("AP_Button_Opponent");
        }

        LeanTween.punchScale(APBackground.gameObject, 0.05f, 1f);
        // Tutorial, alliance horde and alliance boss battles hide the round number. All others
        // show it through localized string 256.
        if (BattleSystem.CurrentBattle.BattleData.BattleType != BattleTypes.Tutorial &&
            BattleSystem.CurrentBattle.BattleData.BattleType != BattleTypes.AllianceHorde &&
            BattleSystem.CurrentBattle.BattleData.BattleType != BattleTypes.AllianceBoss)
        {
            RoundText.gameObject.SetActive(true);
            RoundText.SetText(256, 0, BattleSystem.CurrentBattle.BattleData.CurrentRoundNumber);
        }
        else
        {
            RoundText.gameObject.SetActive(false);
        }

        // The multiplier is shown only above 1, as a rounded percentage. For example, 1.25 becomes
        // 125 in the "^{0}%" template.
        float suddenDeathMultiplier = BattleManager.GetSuddenDeathMultiplier(BattleSystem.CurrentBattle.BattleData.CurrentRoundNumber, BattleSystem.CurrentBattle.BattleData.BattleType);
        if (suddenDeathMultiplier > 1f)
        {           
            SuddenDeath_Container.SetActive(true);
            SuddenDeath_Multiplier.SetText("^{0}%", 0, Mathf.Round(suddenDeathMultiplier * 100f));
        }
        else
        {
            SuddenDeath_Container.SetActive(false);
        }
    }

    //==============================================================================================
    /// <summary>
    /// Called for a round start out.
    /// </summary>
    void OnRoundStartOut(int AccountRefID)
    {
        // Plays the turn sound only when the starting round belongs to the local account.
        if (Account.AccountID != AccountRefID) return;

        SoundManager.ExecuteSoundEvent("PlayerTurn");
    }

    //==============================================================================================
    /// <summary>
    ///     Called when a forfeit has occurred.
    /// </summary>
    void OnForfeit()
    {
        // Closes a pending end-turn confirmation as well as hiding both buttons, so neither can be
        // used after a forfeit.
        ModalEndTurn.Hide();
        EndTurnButton.SetActive(false);
        ForfeitButton.SetActive(false);
    }

    //==============================================================================================
    /// <summary>
    /// Display an emote sent from the opponent
    /// </summary>
    /// <param name="sourceId">The AccountID of the account that sent the emote.</param>
    /// <param name="packageId">The package ID of the emote package.</param>
    /// <param name="emoteId">The emote ID.</param>
    void OnDisplayEmote(int sourceId, int packageId, int emoteId)
    {
        // Emotes that arrive after the battle has ended are dropped.
        if (BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleEnded)
            return;

        if (sourceId == Account.AccountID)
        {
            DisplayUtils.LoadEmote(PlayerEmote, packageId, emoteId);

            // Only the local player's own emotes start the five-second button cooldown.
            StartCoroutine(StartEmoteDelay());
        }
        else
        {
            DisplayUtils.LoadEmote(OpponentEmote, packageId, emoteId);
        }
    }

    //==============================================================================================
    /// <summary>
    /// Show anything that waits for the ability animation to complete
    /// </summary>
    /// <param name="ability"></param>
    void OnAbilityAnimationComplete(BattleAbility ability)
    {
        // Handle any pending text objects that match the trigger type
        foreach (var textObject in PendingFloatingTextObjects.ToList())
        {
            // Releases only the texts queued for OnAbilityComplete. ToList copies the list for the
            // same reason as in OnTurnEndIn.
            if (textObject.Trigger != QueuedTextTriggers.OnAbilityComplete) continue;

            StartCoroutine(LoadFloatingText(textObject));
        }
    }

    //==============================================================================================
    /// <summary>
    /// Show anything that should be known on visual impact
    /// </summary>
    /// <param name="ability"></param>
    /// <param name="target"></param>
    void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        // Handle any pending text objects that match the trigger type
        foreach (var textObject in PendingFloatingTextObjects.ToList())
        {
            // Releases only the texts queued for OnVisualImpact, such as damage numbers timed to a
            // hit.
            if (textObject.Trigger != QueuedTextTriggers.OnVisualImpact) continue;

            StartCoroutine(LoadFloatingText(textObject));
        }
    }

    //==============================================================================================
    /// <summary>
    /// Handle a remote player entering the battle
    /// </summary>
    void OnRemotePlayerEnteredBattle(RemoteAccountStatusModel data)
	{
        // Shows the remote player's localized name as the banner header over localized string 256.
        ShowAndFadeText(data.AccountData.Name, data.AccountData.NameLanguageId, Localization.GetString(256), 0);
	}

    //==============================================================================================
    /// <summary>
    /// Handle a remote player leaving the battle
    /// </summary>
    void OnRemotePlayerLeftBattle(RemoteAccountStatusModel data)
    {
        // Same as entering, but with localized string 258 as the subtitle.
        ShowAndFadeText(data.AccountData.Name, data.AccountData.NameLanguageId, Localization.GetString(258), 0);
    }

    #endregion

    //==============================================================================================
    #region CallBacks

    private List<int> teamsToRebuild = new List<int>();

    /// <summary>
    /// Flag team to rebuild next time we are on the game scene
    /// </summary>
    private void TeamNeedsRebuilding(int teamId)
    {
        // Duplicate IDs are skipped, so a team queued several times in one frame is rebuilt only
        // once.
        if(teamsToRebuild.Contains(teamId)) return;
        teamsToRebuild.Add(teamId);
    }

    //==============================================================================================
    /// <summary>
    /// Send update with Horde Count and opponent Horde counter
    /// </summary>
    IEnumerator UpdateHordeCounters()
	{
        // Refreshes once a second. It stops when PlayerHorde reports null, which Unity also does
        // once the label has been destroyed with the HUD.
        while (true)
        {
            if (PlayerHorde == null)
                yield break;

            BattleTeamModel playerTeamModel = BattleSystem.CurrentBattle.BattleData.GetPlayerAccount().Team;
            BattleTeamModel opposingTeamModel = BattleSystem.CurrentBattle.BattleData.GetOpponentAccount().Team;

            // In an alliance horde battle show the defeated count instead.
            if (BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.AllianceHorde)
            {
                // In alliance horde battles the player label counts the opposing characters that
                // have DefeatedThisBattle set.
                PlayerHorde.SetText(259, 0, opposingTeamModel.Characters.Count(i => i.DefeatedThisBattle));
            }
            else if (playerTeamModel.HordeCounter > 0 && playerTeamModel.HordeCounter > 0)
            {
                PlayerHorde.SetText(260, 0, playerTeamModel.HordeCounter);
            }
            else
            {
                PlayerHorde.SetText(" ");
            }

            // This is the horde size of the team you are battling
            if (Account.Alliance != null && Account.Alliance.ActiveRaid != null && Account.Alliance.ActiveRaid.ActiveEncounter != null &&
                BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.AllianceHorde)
            {
                // For an alliance horde encounter, both the encounter's HordeSize and that size
                // minus the opposing HordeCounter are shown. For example, size 20 and counter 5
                // give 15 and 20.
                int hordeSize = GameMetadata.AllianceRaidEncounters[Account.Alliance.ActiveRaid.ActiveEncounter.Id].HordeSize;
                OpponentHorde.SetText(261, 0, hordeSize - opposingTeamModel.HordeCounter, hordeSize);
            }
            else if (BattleSystem.CurrentBattle.BattleData.BattleType == BattleTypes.StoryBosses)
            {
                // This is the story mission boss battles
                float AmountOfEnemiesDefeated = 1;
                // The count starts at 1 and each dead opposing character adds 1. The displayed bar
                // is that count over 3, rounded up and clamped to 1–5: 0 dead shows 1, 5 dead
                // gives 6/3 = 2, and 14 or more dead show 5.
                foreach (var virtualClient in opposingTeamModel.Characters)
                {
                    if (virtualClient.IsDead)
                        AmountOfEnemiesDefeated += 1;
                }
                int healthbar = (int)Math.Min(5, Math.Max(1, Math.Ceiling(AmountOfEnemiesDefeated / 3.0f)));

                OpponentHorde.SetText("{0} {1} / {2}", 0, Localization.GetString(5338), healthbar, 5);
            }
            else if (opposingTeamModel.HordeCounter > 0 
                && BattleSystem.CurrentBattle.BattleData.BattleType != BattleTypes.AllianceBoss
                && BattleSystem.CurrentBattle.BattleData.BattleType != BattleTypes.Tutorial)
            {
                // Other battles show the opposing HordeCounter only when it is above zero and the
                // battle is neither an alliance boss nor a tutorial.
                OpponentHorde.SetText(262, 0, opposingTeamModel.HordeCounter);
            }
            else
            {
                OpponentHorde.SetText(" ");
            }

            // Waits on a scaled timer, so the refresh rate follows any debug timescale.
            yield return new WaitForSeconds(1f);
        }
    }

    //==============================================================================================
    /// <summary>
    /// Display a short popup text relative to the HUD screen space
    /// </summary>
    /// <param name="text"></param>
    public static void ShowPopupText(string text)
    {
        // Popup texts have no target, no icon and no source. They run on the Immediate trigger
        // with a 1.2-second default, centred on the HUD.
        ShowTextTransition(new TextTransitionData(null, string.Empty, text, string.Empty, 0, Color.white, 0f, 1.2f, Vector3.zero, QueuedTextTransitions.Popup, QueuedTextTriggers.Immediate));
    }

    //==============================================================================================
    /// <summary>
    /// Display a short popup text relative to the HUD screen space with a configurable offset
    /// </summary>
    /// <param name="text"></param>
    public static void ShowPopupText(string text, Vector3 offset)
    {
        ShowTextTransition(new TextTransitionData(null, string.Empty, text, string.Empty, 0, Color.white, 0f, 1.2f, offset, QueuedTextTransitions.Popup, QueuedTextTriggers.Immediate));
    }

    //==============================================================================================
    /// <summary>
    /// Display a short popup text relative to the HUD screen space with a configurable offset and duration
    /// </summary>
    /// <param name="text"></param>
    public static void ShowPopupText(string text, Vector3 offset, float duration)
    {
        ShowTextTransition(new TextTransitionData(null, string.Empty, text, string.Empty, 0, Color.white, 0f, duration, offset, QueuedTextTransitions.Popup, QueuedTextTriggers.Immediate));
    }

    //==============================================================================================
    /// <summary>
    /// Display an icon as floating text near the given character
    /// </summary>
    /// <param name="c"></param>
    public static void ShowFloatingIcon(CharacterManager c, string icon, QueuedTextTriggers trigger = QueuedTextTriggers.Immediate)
    {
        // Character-anchored texts sit 60 units above the Container's local position and last one
        // second. The trigger lets callers delay them until a battle event.
        ShowTextTransition(new TextTransitionData(c, icon, string.Empty, string.Empty, 0, Color.white, 0f, 1f, new Vector3(0f, 60f, 0f), QueuedTextTransitions.Floating, trigger));
    }

    //==============================================================================================
    /// <summary>
    /// Display a string as floating text near the given character
    /// </summary>
    /// <param name="c"></param>
    public static void ShowFloatingText(CharacterManager c, string text, QueuedTextTriggers trigger = QueuedTextTriggers.Immediate)
    {
        ShowTextTransition(new TextTransitionData(c, string.Empty, text, string.Empty, 0, Color.white, 0f, 1f, new Vector3(0f, 60f, 0f), QueuedTextTransitions.Floating, trigger));
    }

    //==============================================================================================
    /// <summary>
    /// Display a string as floating text near the given character
    /// </summary>
    /// <param name="c"></param>
    public static void ShowFloatingTextAndSource(CharacterManager c, string text, string source, int sourceLanguageId, Color color, string icon = "", QueuedTextTriggers trigger = QueuedTextTriggers.Immediate)
    {
        ShowTextTransition(new TextTransitionData(c, icon, text, source, sourceLanguageId, color, 0f, 1f, new Vector3(0f, 60f, 0f), QueuedTextTransitions.Floating, trigger));
    }

    /// <summary>
    /// A reference type with no Equals override, so Contains and Remove on
    /// PendingFloatingTextObjects match the exact instance that was queued.
    /// </summary>
    public class TextTransitionData
    {
        public CharacterManager Target;

        public Color Color;
        public string Text;
        public string Icon;
        public string Source;
        public int SourceLanguageId;

        public float Delay;
        public float Duration;

        public Vector3 Offset;

        public QueuedTextTriggers Trigger;
        public QueuedTextTransitions Transition;
        public TextTransitionData(CharacterManager target, string icon, string text, string source, int sourceLanguageId, Color color, float delay, float duration, Vector3 offset,
            QueuedTextTransitions transition, QueuedTextTriggers trigger)
        {
            Target = target;
            Text = text;
            Color = color;
            Icon = icon;
            Source = source;
            SourceLanguageId = sourceLanguageId;
            Delay = delay;
            Duration = duration;
            Offset = offset;
            Trigger = trigger;
            Transition = transition;
        }
    }

    //==============================================================================================
    /// <summary>
    /// Show floating text with fade and down float
    /// </summary>
    /// <param name="data"></param>
    public static void ShowTextTransition(TextTransitionData data)
    {
        // Requests made while no HUD exists are dropped instead of being queued.
        if (ActiveInstance == null) return;

        // Immediate requests start at once on the active HUD. Any other trigger waits in the
        // pending list for its event.
        if (data.Trigger == QueuedTextTriggers.Immediate)
        {
            ActiveInstance.StartCoroutine(ActiveInstance.LoadFloatingText(data));
        }
        else
        {
            ActiveInstance.PendingFloatingTextObjects.Add(data);
        }
    }

    //==============================================================================================
    /// <summary>
    /// Rebuild a team grid
    /// </summary>
    /// <param name="teamId"></param>
    public void RebuildTeam(int teamId)
    {
        // The grid is cleared before the null checks, so a missing manager leaves that team's grid
        // empty.
        DestroyImmediateChildren(teamId == Account.AccountID ? PlayerTeamGrid : OpponentTeamGrid);

        if (BattleManager.Instance == null || BattleManager.Instance.CharacterPositionsIndex == null)
        {
            return;
        }

        // A team with no position index yet is initialised on demand, so the lookup below finds
        // it.
        if (!BattleManager.Instance.CharacterPositionsIndex.ContainsKey(teamId))
        {
            BattleManager.Instance.InitializeTeamIndex(teamId);
        }

        var characters = BattleManager.Instance.CharacterPositionsIndex[teamId].Values.ToList();
        // Sorted by PositionalIndex from high to low, then reversed for the opponent. Indices 0,
        // 1, 2 fill the player grid as 2, 1, 0 and the opponent grid as 0, 1, 2.
        characters.Sort((x, y) => y.PositionalIndex.CompareTo(x.PositionalIndex));

        if (teamId != Account.AccountID)
        {
            characters.Reverse();
        }

        foreach (var character in characters)
        {
            if (character == null) continue;

            // Each character gets both a grid node and a floating health bar. Null entries are
            // skipped.
            AddBattleCharacter(character);
            LoadHealthBar(character);
        }
    }

    //==============================================================================================
    /// <summary>
    /// Summon a new Battle Character display node to represent a character that entered the battle
    /// </summary>
    /// <param name="character"></param>
    /// <returns></returns>
    Transform AddBattleCharacter(CharacterManager character)
    {
        // The template depends on the character's cached account, not on the team ID passed to
        // RebuildTeam.
        GameObject prototype = character.CachedAccount.ID == Account.AccountID ? PlayerCharacterTemplate : OpponentCharacterTemplate;
        GameObject copy = Instantiate(prototype);
        copy.SetActive(true);

        Transform copyTransform = copy.transform;
        // The clone takes the template's parent and its local transform, so it is laid out in the
        // same container as the template.
        copyTransform.SetParent(prototype.transform.parent);
        copyTransform.localPosition = prototype.transform.localPosition;
        copyTransform.localScale = prototype.transform.localScale;
        copyTransform.localRotation = prototype.transform.localRotation;

        var battleCharacterNode = copy.GetComponent<BattleCharacterNode>();
        // The node is initialised after it has been placed, with the character it represents.
        battleCharacterNode.Init(character);

        return copyTransform;
    }

    //==============================================================================================
    /// <summary>
    /// Display the Abilities of the current caster
    /// </summary>
    /// <param name="character"></param>
    /// <returns></returns>
    IEnumerator ActivateAbilityUI(CharacterManager character)
    {
        // AbilityTemplate is passed as an exception so the prototype survives the clear. The grid
        // is cleared even when the checks below abort.
        DestroyImmediateChildren(AbilityGrid, new List<GameObject>() { AbilityTemplate }, true);

        if (character == null || character.ActiveAbilities == null)
        {
            yield break;
        }

        if (BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleEnded)
        {
            yield break;
        }

        // The container is shown before the one-frame wait, which gives the clear a frame to take
        // effect before new nodes are added.
        AbilityContainer.SetActive(true);

        // Wait for grid to destrony children
        yield return null;

        // Shared between both loops, so each button's slide-in duration grows with its position in
        // the bar.
        float counter = 0;

        // Default abilities are displayed left to right to make easy clicking
        foreach (var ability in character.AllAbilities)
        {
            // The first pass draws the default attacks from AllAbilities. Abilities tied to an
            // item (a non-empty ItemGuid) are left out of both passes.
            if (ability.Type != AbilityTypes.DefaultAttack) continue;

            if (ability.ItemGuid != Guid.Empty) continue;

            AddBattleAbility(ability, counter++);
        }

        var abilities = new List<BattleAbility>();
        // We want to order the active abilities by AP cost, descending order
        foreach (var ability in character.ActiveAbilities)
        {
            if (ability.Type == AbilityTypes.DefaultAttack) continue;

            if (ability.ItemGuid != Guid.Empty) continue;

            abilities.Add(ability);
        }

        // Sorted by BaseAPCost from high to low. Costs 1, 3, 2 appear as 3, 2, 1 after the default
        // attacks.
        abilities.Sort((x, y) => y.BaseAPCost.CompareTo(x.BaseAPCost));

        foreach (var ability in abilities)
        {
            AddBattleAbility(ability, counter++);
        }

        // Wait for ability created icons to load
        yield return null;
        yield return null;
        // Cleared only after two more frames, so that a caster change arriving while the new icons
        // load does not start a parallel rebuild.
        isRebuildingAbilities = false;
    }

    //==============================================================================================
    /// <summary>
    /// InstantiA new Battle Ability Node that displays an ability and takes in player input to use that ability
    /// </summary>
    /// <param name="ability"></param>
    /// <param name="counter"></param>
    /// <returns></returns>
    Transform AddBattleAbility(BattleAbility ability, float counter)
    {
        // Each ability button is a clone of AbilityTemplate, placed under the template's parent
        // with the template's local transform.
        GameObject copy = Instantiate(AbilityTemplate);
        copy.SetActive(true);

        Transform copyTransform = copy.transform;
        Transform prototypeTransform = AbilityTemplate.transform;
        copyTransform.SetParent(prototypeTransform.parent);
        copyTransform.localPosition = prototypeTransform.localPosition;
        copyTransform.localScale = prototypeTransform.localScale;
        copyTransform.localRotation = prototypeTransform.localRotation;

        var battleAbilityNode = copy.GetComponent<BattleAbilityNode>();
        battleAbilityNode.Init(ability);

        // Only the first child named "Container" is animated. The loop breaks after it.
        Transform[] children = copy.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            if (child.name != "Container") continue;

            // Slides in from 200 units below the template's position, over 0.1 + 0.05 × counter
            // seconds. The first button takes 0.1 s and the fifth (counter 4) takes 0.3 s, which
            // gives a staggered cascade.
            LeanTween.moveLocal(child.gameObject, child.localPosition, 0.1f + 0.05f * counter).setFrom(new Vector3(prototypeTransform.localPosition.x, prototypeTransform.localPosition.y - 200, prototypeTransform.localPosition.z)).setEase(LeanTweenType.easeOutQuad);
            break;
        }

        return copyTransform;
    }

    //==============================================================================================
    /// <summary>
    /// Disable the abilities from friendly display
    /// </summary>
    void HideAbilityUI()
    {
        AbilityContainer.SetActive(false);
    }

    //==============================================================================================
    /// <summary>
    ///     Show a simple string for the given AP difference.
    /// </summary>
    void ShowAPDiff(string diff)
    {
        // The cost text is written first. The label then starts almost invisible at 0.01 scale.
        APDiff.SetText(diff);

        Color c = Color.white;
        c.a = 0;

        // APPoints is hidden while APDiff takes its place.
        APDiff.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

        // Fade out and show
        APPoints.gameObject.SetActive(false);
        APDiff.gameObject.SetActive(true);

        // Fades from alpha 1 to 0 while growing to double size over 0.5 seconds. The fade's
        // completion swaps APPoints back in.
        LeanTween.value(APDiff.gameObject, APDiffColorUpdate, 1.0f, 0.0f, 0.5f).setOnComplete(ShowAPDiffComplete);
        LeanTween.scale(APDiff.gameObject, new Vector3(2f, 2f, 1f), 0.5f);
    }

    //==============================================================================================
    /// <summary>
    /// Complete up action on AP diff
    /// </summary>
    void ShowAPDiffComplete()
    {
        // APDiff is moved back onto APPoints before it is hidden, ready for the next flash.
        APDiff.transform.position = APPoints.transform.position;
        APDiff.gameObject.SetActive(false);
        APPoints.gameObject.SetActive(true);
    }

    //==============================================================================================
    /// <summary>
    /// Show AP diff color
    /// </summary>
    void APDiffColorUpdate(float alpha)
    {
        APDiff.alpha = alpha;
    }

    //==============================================================================================
    /// <summary>
    /// Handle Provoking effect and UI.
    /// </summary>
    void CheckForProvokeTargets(CharacterManager selected)
    {
        if (selected == null)
        {
            return;
        }

        // Only a caster that has Provoke itself and belongs to the active team triggers
        // highlighting.
        if (selected.CachedCharacter.HasStatusEffect(EffectTypes.Provoke) &&
            selected.CachedAccount.ID == BattleManager.Instance.ActiveTeamId)
        {
            // Each Provoke effect on the caster is handled on its own against every other
            // character.
            foreach (var t in selected.CachedCharacter.StatusEffects)
            {
                if (t.Type != EffectTypes.Provoke)
                    continue;

                foreach (CharacterManager enemy in BattleManager.Instance.CharacterManagers)
                {
                    if (enemy.CachedCharacter.IsDead)
                    {
                        continue;
                    }

                    if (enemy.TeamId == selected.TeamId)
                    {
                        continue;
                    }

                    if (enemy.CachedCharacter == null)
                    {
                        continue;
                    }

                    // The character named as the effect's Source is excluded. Every other living
                    // enemy gets the Provoke shader.
                    if (t.Source == enemy.CachedCharacter.BattleCharacterGuid)
                    {
                        continue;
                    }

                    CharacterShaderSwap.Set(enemy, ShaderSwapTypes.Provoke);
                }
            }
        }
    }

    //==============================================================================================
    /// <summary>
    /// Forfeit confirmed
    /// </summary>
    void ForfeitConfirmed()
    {
        // Hides the controls before sending the request, so nothing can be tapped while the
        // forfeit is processed.
        HidePlayerUIButtons();
        GameOperations.RequestForfeitMatch();
    }

    //==============================================================================================
    /// <summary>
    /// Attach a health bar that shows the current HP of target
    /// </summary>
    void LoadHealthBar(CharacterManager character)
    {
        // Initialised before it is placed, then positioned beside the template like the other
        // clones.
        GameObject copy = Instantiate(HealthBarTemplate);
        Transform copyPrototype = HealthBarTemplate.transform;

        copy.SetActive(true);
        FloatingHealthBar hb = copy.GetComponent<FloatingHealthBar>();
        hb.Init(character);

        Transform copyTransform = copy.transform;
        copyTransform.SetParent(copyPrototype.parent);
        copyTransform.localPosition = copyPrototype.localPosition;
        copyTransform.localScale = copyPrototype.localScale;
        copyTransform.localRotation = copyPrototype.localRotation;
    }

    //==============================================================================================
    /// <summary>
    /// Hides any buttons that a player can interact with
    /// </summary>
    public void HidePlayerUIButtons()
    {
        // Deactivating the shot clock container also ends RunShotClock at its next check, and
        // because the clock did not run out, the AI takeover is skipped.
        ShotClockContainer.SetActive(false);
        foreach (var cm in BattleManager.Instance.CharacterManagers)
        {
            CharacterShaderSwap.Remove(cm, ShaderSwapTypes.Provoke);
        }
        ModalEndTurn.Hide();
        EndTurnButton.SetActive(false);
        ForfeitButton.SetActive(false);
        AbilityContainer.SetActive(false);
        BattleBoostButton.gameObject.SetActive(false);
    }

    //==============================================================================================
    /// <summary>
    /// Run HUD shot clock
    /// </summary>
    IEnumerator RunShotClock(int duration)
    {
        // The clock starts at full size in an off-white colour, showing the whole duration.
        ShotclockText.transform.localScale = Vector3.one;
        ShotclockText.SetText(":" + duration);
        ShotclockText.color = new Color(1f, 0.93f, 0.88f);
        ShotClockContainer.SetActive(true);

        int elapsed = 0;
        // Counts once a second on scaled time. A duration of 19 runs for 19 ticks unless the
        // container is hidden first.
        while (elapsed < duration)
        {
            // Hiding or destroying the container, for example through HidePlayerUIButtons, breaks
            // out early with elapsed below duration.
            if (ShotClockContainer == null || !ShotClockContainer.activeInHierarchy) break;

            int timeRemaining = duration - elapsed;
            // Above 9 seconds the clock shows plain text with no animation, such as ":19".
            if (timeRemaining > 9)
            {
                ShotclockText.cachedTransform.localScale = Vector3.one;
                ShotclockText.color = new Color(1f, 0.93f, 0.88f);
                ShotclockText.SetText(":" + timeRemaining);
            }
            else if (timeRemaining <= 9 && timeRemaining > 3)
            {
                // From 9 down to 4 seconds, the text gets a leading zero (":07") and a 1.7× pulse
                // each second.
                ShotclockText.color = new Color(1f, 0.93f, 0.88f);
                LeanTween.scale(ShotclockText.gameObject, ShotclockText.cachedTransform.localScale, 0.75f).setFrom(ShotclockText.cachedTransform.localScale * 1.7f);
                ShotclockText.SetText(":0" + timeRemaining);
            }
            else if (timeRemaining <= 3 && timeRemaining >= 0)
            {
                // The last 3 seconds turn red with a larger 2.5× pulse.
                ShotclockText.color = Color.red;
                LeanTween.scale(ShotclockText.gameObject, ShotclockText.cachedTransform.localScale, 0.75f).setFrom(ShotclockText.cachedTransform.localScale * 2.5f);
                ShotclockText.SetText(":0" + timeRemaining);
            }

            // The warning sound starts once, when 5 seconds are left. The stop event after the
            // loop ends it whichever way the loop exits.
            if (timeRemaining == 5)
            {
                SoundManager.ExecuteSoundEvent("TimeWarning");
            }

            yield return new WaitForSeconds(1f);
            elapsed++;
        }

        SoundManager.ExecuteSoundEvent("TimeWarningStop");

        if (ShotClockContainer != null)
        {
            ShotClockContainer.SetActive(false);
        }

        // Time has run out and we still have the active team, make the bot move for us
        if (elapsed == duration && BattleManager.Instance != null)
        {
            // Only a clock that ran out fully reaches this point. The active team's AI then plays
            // the turn, with input blocked and the controls hidden first.
            AI ai = AI.GetAIForAccount(BattleManager.Instance.ActiveTeamId);
            if (ai != null)
            {
                IgnorePlayerInputs = true;
                HidePlayerUIButtons();
                ai.PerformLogic();
            }
        }
    }

    //==============================================================================================
    /// <summary>
    /// Disable the emote button for 5 seconds
    /// </summary>
    IEnumerator StartEmoteDelay()
    {
        // The button stays hidden for five scaled seconds, then comes back with a punch animation.
        EmoteButton.SetActive(false);

        yield return new WaitForSeconds(5f);

        EmoteButton.SetActive(true);
        LeanTween.punchScale(EmoteButton, 0.05f, 1f);
    }

    //==============================================================================================
    /// <summary>
    /// Sequence for battle start
    /// </summary>
    IEnumerator BattleStartOutSequence()
    {
        // Waits two seconds before anything is revealed or hidden.
        yield return new WaitForSeconds(2f);
        
        // In these battle types characters are hidden first, so that PlayTeamCharacterIntros can
        // reveal them with an intro.
        if (BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryBosses ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryMission ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.WorldEvent ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Raid ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Tower)
        {
            // Hide characters so that their intros can be played.
            foreach(CharacterManager cm in BattleManager.Instance.CharacterManagers)
            {
                if (cm == null) continue;

                // Story missions hide only the local player's characters, story boss battles hide
                // only the opponents', and the other listed types hide everyone.
                if (BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryMission 
                    && cm.TeamId != Account.AccountID)
                    continue;

                if (BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryBosses
                    && cm.TeamId == Account.AccountID)
                    continue;

                // Characters without a world object are skipped. Their blob shadow is hidden
                // together with them.
                GameObject wo = cm.GetWorldObject();
                if (wo == null) continue;
                wo.SetActive(false);
                if (cm.CharacterBlobShadow != null)
                {
                    cm.CharacterBlobShadow.gameObject.SetActive(false);
                }
            }
        }

        // Hide the loading screen.
        BattleLoadingScreen.Hide(false);

        // The content is enabled after the loading and wait screens are dismissed. The loop below
        // then waits until the loading screen has actually gone.
        ModalWaitScreen.Hide();

        Content.SetActive(true);

        while (BattleLoadingScreen.ActiveInstance != null) yield return null;

        // The intros must finish before the first-round dialogues and the start banner.
        yield return StartCoroutine(PlayTeamCharacterIntros());

        // The dialogues and start banner play only when the battle is at round 0, not when it
        // resumes at a later round.
        if (BattleSystem.CurrentBattle.BattleData.CurrentRoundNumber == 0)
        {
            // If this is the first round, display relevant battle stuff.
            if (BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryBosses 
                || BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryMission)
            {
                // Story battles show a new-enemy modal for each opposing character, one at a time.
                // Each modal's close calls nextSequence, which ends the wait.
                foreach (CharacterManager cm in BattleManager.Instance.CharacterManagers)
                {
                    if (cm.CachedAccount.ID != Account.AccountID)
                    {
                        isWaitingOnSequence = true;
                        ModalNewEnemy.Show(cm, nextSequence);
                        while (isWaitingOnSequence)
                            yield return null;
                    }
                }

                if(BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryBosses)
				{
                    yield return new WaitForSeconds(1f);
                    // The call returns whether a dialogue opened. If it returns false, the wait
                    // loop is skipped.
                    isWaitingOnSequence = Account.ShowWorldEventBattleStartedDialogue(nextSequence);
                    while (isWaitingOnSequence) yield return null;
                }

                if (BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.StoryMission)
                {
                    yield return new WaitForSeconds(1f);
                    isWaitingOnSequence = true;

                    // Only the listed mission IDs have a battle-start dialogue. Any other mission
                    // clears the wait flag at once.
                    switch (BattleSystem.CurrentBattle.BattleData.MissionID)
                    {
                        case 9:
                            Account.ShowDialogue(Account.Dialogues.LordBot_2_BattleStart, nextSequence);
                            break;
                        case 18:
                            Account.ShowDialogue(Account.Dialogues.Big_Chief_2_BattleStart, nextSequence);
                            break;
                        case 55:
                            Account.ShowDialogue(Account.Dialogues.Urmuk_2_BattleStart, nextSequence);
                            break;
                        case 34:
                            Account.ShowDialogue(Account.Dialogues.Banditron_2_BattleStart, nextSequence);
                            break;
                        case 43:
                            Account.ShowDialogue(Account.Dialogues.Faceless_Knight_2_BattleStart, nextSequence);
                            break;
                        case 52:
                            Account.ShowDialogue(Account.Dialogues.KingDragon_2_BattleStart, nextSequence);
                            break;
                        default:
                            isWaitingOnSequence = false;
                            break;
                    }

                    while (isWaitingOnSequence) yield return null;
                }
            }

            if (BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.AllianceHorde || 
                BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.AllianceBoss)
            {
                if (Account.Alliance != null && Account.Alliance.ActiveRaid != null && Account.Alliance.ActiveRaid.ActiveEncounter != null)
                {
                    yield return new WaitForSeconds(1f);

                    // Alliance encounters try the first-start dialogue first and fall back to a
                    // random start dialogue. If neither opens, nothing is awaited.
                    isWaitingOnSequence = Account.ShowEncounterFirstStartDialogue(Account.Alliance.ActiveRaid.ActiveEncounter.Id, nextSequence);

                    if (!isWaitingOnSequence)
                    {
                        isWaitingOnSequence = Account.ShowEncounterStartRandomDialogue(Account.Alliance.ActiveRaid.ActiveEncounter.Id, nextSequence);
                    }
                    while (isWaitingOnSequence)
                    {
                        yield return null;
                    }
                }
            }

            // The start banner, localized string 263, is awaited before the buttons are arranged
            // and the round begins.
            yield return StartCoroutine(ShowAndFadeText_routine(Localization.GetString(263), 0, string.Empty, 0));
        }

        // Emotes are offered only in world event, tower and raid battles.
        if (BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.WorldEvent ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Tower ||
            BattleSystem.CurrentBattle.BattleData.BattleType == TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Raid)
        {
            EmoteButton.SetActive(true);
        }

        // Chat appears only for registered accounts, and Help in every battle except the tutorial.
        ChatButton.SetActive(AuthManager.IsRegistered);
        HelpButton.SetActive((BattleSystem.CurrentBattle.BattleData.BattleType != BattleTypes.Tutorial));

        // With both buttons visible they sit side by side at x = 40 and x = -40. When only one is
        // visible it is centred at x = 0.
        Transform emoteButtonTransform = EmoteButton.transform;
        emoteButtonTransform.localPosition =
            new Vector3(ChatButton.gameObject.activeInHierarchy ? 40 : 0, emoteButtonTransform.localPosition.y,
                emoteButtonTransform.localPosition.z);
        Transform chatButtonTransform = ChatButton.transform;
        chatButtonTransform.localPosition =
            new Vector3(EmoteButton.gameObject.activeInHierarchy ? -40 : 0, chatButtonTransform.localPosition.y,
                chatButtonTransform.localPosition.z);

        // The first round is started only after the whole intro sequence has finished, using the
        // saved active team and round number.
        BattleManager.BeginRound(BattleSystem.CurrentBattle.BattleData.ActiveTeamId,
            BattleSystem.CurrentBattle.BattleData.CurrentRoundNumber);
    }

    //==============================================================================================
    /// <summary>
    /// Play intro animation for all characters in battle.
    /// </summary>
    IEnumerator PlayTeamCharacterIntros()
    {
        // Wait for WorldObjects to build
        yield return null;

        // Reveals every world object that is still inactive. Those hidden by
        // BattleStartOutSequence are shown here, and ones that are already active are left alone.
        foreach (CharacterManager cm in BattleManager.Instance.CharacterManagers)
        {
            if (cm == null) continue;

            // Get character world object
            GameObject wo = cm.GetWorldObject();

            if (wo == null) continue;

            // If we are already active. Return.
            if (wo.activeInHierarchy)
                continue;

            // Show character in battle
            wo.SetActive(true);

            if (cm.CharacterBlobShadow != null)
            {
                cm.CharacterBlobShadow.gameObject.SetActive(true);
            }

            // Find animator
            Animator anim = wo.GetComponentInChildren<Animator>();

            // A character without an Animator is shown but gets no animation.
            if (anim == null) continue;

            // If joining on first turn. Play intro animation.
            if (BattleSystem.CurrentBattle.BattleData.CurrentRoundNumber <= 1)
            {
                // In rounds 0 and 1 each revealed character plays "Intro" with a one-second pause,
                // so six hidden characters take about six seconds. Later rounds switch straight to
                // "Idle" with no pause.
                anim.Play("Intro");
                yield return new WaitForSeconds(1f);
            }
            else
            {
                anim.Play("Idle");
            }

        }
    }

    //==============================================================================================
    /// <summary>
    /// Wrapper to display and fade reload coroutine
    /// </summary>
    /// <param name="header"></param>
    /// <param name="headerLanguageOverride"></param>
    /// <param name="subtitle"></param>
    /// <param name="subtitleLanguageOverride"></param>
    public void ShowAndFadeText(string header, int headerLanguageOverride, string subtitle, int subtitleLanguageOverride, float scaleOverride = 1f, Action completionHandler = null)
    {
        // Fire-and-forget wrapper for callers that don't need to wait for the banner.
        StartCoroutine(ShowAndFadeText_routine(header, headerLanguageOverride, subtitle, subtitleLanguageOverride, scaleOverride, completionHandler));
    }

    //==============================================================================================
    /// <summary>
    /// Centered Scalable text that eases and fades into the message
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowAndFadeText_routine(string header, int headerLanguageOverride, string subtitle, int subtitleLanguageOverride, float scaleOverride = 1f, Action completionHandler = null)
    {
        // Waits while another banner holds the gate, so banners play one after another.
        while (!readyToShowQueuedText)
        {
            yield return null;
        }

        // The gate is claimed before any wait below, so a banner requested later keeps queueing
        // behind this one.
        readyToShowQueuedText = false;

        // Instantiate and setup object
        var container = Instantiate(BattleStateTextContainer);
        container.SetActive(true);
        Transform ct = BattleStateTextContainer.transform;

        // Setup transform
        var t = container.transform;
        t.SetParent(ct.parent);
        t.localPosition = ct.localPosition;
        t.localScale = ct.localScale * scaleOverride;

        // Setup labels
        LocalizedText headerText = null, subText = null;
        // The clone must contain LocalizedText children named "title" and "subtitle". The calls
        // below use both labels.
        foreach (var label in container.GetComponentsInChildren<LocalizedText>())
        {
            switch (label.name)
            {
                case "title":
                    headerText = label;
                    break;
                case "subtitle":
                    subText = label;
                    break;
            }
        }

        // Each label takes its own language override.
        headerText.SetText(header, headerLanguageOverride);
        subText.SetText(subtitle, subtitleLanguageOverride);

        // Hide text to show things smoothly
        headerText.alpha = 0f;
        subText.alpha = 0f;

        // Bring object to center scale
        t.localScale = new Vector3(0.1f, 0.1f, 1f);
        // Both labels start fully transparent while the container grows from 0.1 to scaleOverride
        // over 0.4 seconds.
        LeanTween.scale(container, Vector3.one * scaleOverride, 0.4f);

        // Delay and show header
        yield return new WaitForSeconds(0.1f);
        // Unity's null check is also true for a destroyed object, so each pause ends the routine
        // if the container has been destroyed meanwhile.
        if (container == null)
        {
            yield break;
        }

        // Fade texts in
        LeanTween.alpha(headerText.gameObject, 1f, 0.6f);
        LeanTween.alpha(subText.gameObject, 1f, 0.8f);

        // Display for a bit
        yield return new WaitForSeconds(1f);

        // The gate is released one second into the display, so the next banner can start while
        // this one fades out. One full banner lasts about 0.1 + 1 + 0.4 = 1.5 seconds.
        readyToShowQueuedText = true;
        if (container == null)
        {
            yield break;
        }

        // Hide texts
        LeanTween.alpha(headerText.gameObject, 0f, 0.4f);
        LeanTween.alpha(subText.gameObject, 0f, 0.3f);
        // Waits for the slower of the two fades to finish before the container is destroyed.
        yield return new WaitForSeconds(0.4f);
        if (container == null)
        {
            yield break;
        }

        // Destroy container after hiding texts
        Destroy(container);
        // The handler runs only after the container has been destroyed. A routine that ended early
        // through one of the null checks never calls it.
        if (completionHandler != null)
        {
            completionHandler();
        }
    }

    //==============================================================================================
    /// <summary>
    /// Run the Floating text
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public IEnumerator LoadFloatingText(TextTransitionData data)
    {
        // Removing its own queued entry here means an item released by several event handlers
        // still shows only from the coroutine that removed it.
        if (PendingFloatingTextObjects.Contains(data))
            PendingFloatingTextObjects.Remove(data);

        // An explicit Delay replaces the stagger. Without one, texts on the same target wait 0.2
        // seconds per earlier text, so the third concurrent one waits 0.4 seconds.
        if (data.Delay > 0)
            yield return new WaitForSeconds(data.Delay);
        else if (data.Target != null)
        {
            // Stagger texts on the same character to prevent overlap
            data.Target.floatingObjects++;
            yield return new WaitForSeconds((data.Target.floatingObjects - 1f) * 0.2f);
        }
        else
        {
            floatingObjects++;
            // Untargeted texts share the HUD's counter and are spaced 0.5 seconds apart: the
            // second waits 0.5 seconds and the third waits 1 second.
            yield return new WaitForSeconds((floatingObjects - 1) * 0.5f);
        }

        // Instantiate and setup object
        var container = Instantiate(FloatingTextTemplate);
        // The clone takes the template's world position and rotation, unlike the other clones,
        // which copy local values.
        Transform ct = container.transform;
        Transform t = FloatingTextTemplate.transform;
        ct.SetParent(t.parent);
        ct.position = t.position;
        ct.localScale = t.localScale;
        ct.rotation = t.rotation;

        // Setup initial offsets
        foreach (Transform child in container.GetImmediateChildren(true))
        {
            // The offset moves only the inner Container, so the template's anchor point stays
            // unchanged.
            if (child.name == "Container")
            {
                child.localPosition += data.Offset;
            }
        }

        // Anchor to a CharacterObject
        if (data.Target != null)
        {
            // We need the world object of the character to anchor this to.
            var wo = data.Target.GetWorldObject();
            // Without a world object for the target, the text is not shown.
            if (wo == null) yield break;
            var characterTransform = wo.transform;

            // Find Anchor and attach to world space on that character
            container.AddComponent<UnitHUD>();
            // The UnitHUD component is given the character's transform as its target to follow.
            UnitHUD hud = container.AddComponent<UnitHUD>();
            hud.SetTarget(characterTransform);
        }

        // Setup labels
        var images = container.GetComponentsInChildren<Image>(true);
        for (var i = 0; i < images.Length; i++)
        {
            var label = images[i];
            // Every image in the clone gets the same icon sprite at native size. With an empty
            // Icon, all of them are disabled.
            if (data.Icon.Length > 0)
            {
                label.enabled = true;
                DisplayUtils.SetBattleTextSprite(data.Icon, label);
                label.SetNativeSize();
            }
            else
            {
                label.enabled = false;
            }
        }

        var localizedTexts = container.GetComponentsInChildren<LocalizedText>(true);
        for (var i = 0; i < localizedTexts.Length; i++)
        {
            var label = localizedTexts[i];
            // Every label takes the request's colour. Only "Text" and "Source" are filled, any
            // other name just logs, and an empty value becomes a single space.
            label.MakePixelPerfect();
            label.color = data.Color;

            switch (label.name)
            {
                case "Text":
                    label.SetText(data.Text.Length > 0 ? data.Text : " ");

                    break;
                case "Source":
                    label.SetText(data.Source.Length > 0 ? data.Source : " ", data.SourceLanguageId);
                    break;
                default:
                    Debug.Log(string.Format("Unrecognized label name for floating text [{0}]", label.name));
                    break;
            }
        }

        container.SetActive(true);

        // Handle transition control. This is to allow different kinds of transitions.
        // They can be combined, though each looks better on their own than combined most of the time.
        switch (data.Transition)
        {
            // The transition type chooses which controller components are initialised with the
            // duration. Controllers of the other kinds in the prefab are left untouched.
            case QueuedTextTransitions.Floating:
                var fs = container.GetComponentsInChildren<FloatingTextController>(true);
                for (var i = 0; i < fs.Length; i++)
                {
                    var tc = fs[i];
                    tc.Init(data.Duration);
                }

                break;
            case QueuedTextTransitions.Popup:
                var pops = container.GetComponentsInChildren<PopupTextController>(true);
                for (var i = 0; i < pops.Length; i++)
                {
                    var popup = pops[i];
                    popup.Init(data.Duration);
                }

                break;
            case QueuedTextTransitions.Static:
                var sts = container.GetComponentsInChildren<StaticTextController>(true);
                for (var i = 0; i < sts.Length; i++)
                {
                    var stat = sts[i];
                    stat.Init(data.Duration);
                }

                break;
        }

        // The container lives for Duration scaled seconds and is then destroyed.
        yield return new WaitForSeconds(data.Duration);

        // WHen our object is done, remove it from the counter and destroy it.
        if (data.Target != null)
        {
            // The stagger counter is lowered again once the text ends, guarded so that it never
            // drops below zero.
            if (data.Target.floatingObjects > 0)
            {
                --data.Target.floatingObjects;
            }
        }
        else
        {
            if (floatingObjects > 0)
            {
                --floatingObjects;
            }
        }

        // Destroyed only if it still exists.
        if (container != null)
        {
            Destroy(container);
        }
    }

    //==============================================================================================
    /// <summary>
    /// No longer waiting on sequence
    /// </summary>
    private void nextSequence()
    {
        // Callback handed to modals and dialogues. Clearing the flag ends the wait loop in
        // BattleStartOutSequence.
        isWaitingOnSequence = false;
    }

    #endregion
}
