/*
 * Drives the alliance screen, which has four tabs (battle, social, trophy, vault) whose Base and
 * Overlay panels are toggled in pairs. Each sub-view rebuilds its grid or label from
 * Account.Alliance and GameMetadata when it opens. The static Show methods open the menu only once
 * alliance data is loaded, and request that data first when the account has an alliance id. Init
 * subscribes to the GameOperations events and OnClose unsubscribes from the same set, so those two
 * lists must stay in step. Button presses arrive through ButtonPressed and are routed by the
 * button's _TYPE string, while raid battle setup keeps three fighter slots and one boost that Init
 * restores from PlayerPrefs and OnClose saves back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using System.Text;

/// <summary>
/// Every grid view is rebuilt the same way: it destroys the grid's current objects, clones an
/// inactive template under the template's own parent with its local position and scale, then hands
/// the new transforms to the grid with repositionNow set.
/// </summary>
public class AllianceMenu : iManager
{
    #region Navigation Goodness

    /// <summary>
    /// Each screen has a Base and an Overlay panel, and every Show method below sets both of a pair
    /// to the same state, so a new screen needs both fields and both toggles.
    /// </summary>
    public GameObject Panel_Base_Battle;
    public GameObject Panel_Overlay_Battle;
    public GameObject Panel_Base_Battle_RaidDetails;
    public GameObject Panel_Base_Battle_RaidSelection;
    public GameObject Panel_Base_Battle_EncounterDetails;
    public GameObject Panel_Base_Battle_BattleCharacterSelection;
    public GameObject Panel_Base_Battle_BattleCharacterSelection_CharacterSelection;
    public GameObject Panel_Base_Battle_BattleCharacterSelection_SelectBoostModal;
    public GameObject Panel_Base_Battle_BattleCharacterSelection_SelectFighterModal;
    public GameObject Panel_Overlay_Battle_BattleCharacterSelection;
    public GameObject Panel_Overlay_Battle_RaidDetails;
    public GameObject Panel_Overlay_Battle_RaidSelection;
    public GameObject Panel_Overlay_Battle_EncounterDetails;
    public GameObject Panel_Overlay_Battle_BattleCharacterSelection_CharacterSelection;
    public GameObject Panel_Overlay_Battle_BattleCharacterSelection_SelectBoostModal;
    public GameObject Panel_Overlay_Battle_BattleCharacterSelection_SelectFighterModal;
    
    public GameObject Panel_Base_Social;
    public GameObject Panel_Overlay_Social;
    public GameObject Panel_Base_Social_ActivityLog;
    public GameObject Panel_Base_Social_ChatLog;
    public GameObject Panel_Base_Social_RaidLog;
    public GameObject Panel_Overlay_Social_ActivityLog;
    public GameObject Panel_Overlay_Social_ChatLog;
    public GameObject Panel_Overlay_Social_RaidLog;
    
    public GameObject Panel_Base_Trophy;
    public GameObject Panel_Overlay_Trophy;
    public GameObject Panel_Base_Trophy_Achievements;
    public GameObject Panel_Base_Trophy_Leaderboard;
    public GameObject Panel_Overlay_Trophy_Achievements;
    public GameObject Panel_Overlay_Trophy_Leaderboard;

    public GameObject Panel_Base_Vault;
    public GameObject Panel_Overlay_Vault;
    public GameObject Panel_Base_Vault_Boosts;
	public GameObject Panel_Base_Vault_Upgrades;
	public GameObject Panel_Overlay_Vault_Boosts;
    
    /// <summary>
    /// Tab backgrounds: the open tab gets the 9slice_button sprite and the other three get
    /// button_inactive. These are set by ShowBattleMenu, ShowSocialMenu, ShowTrophyMenu and
    /// ShowVaultMenu.
    /// </summary>
    public UISlicedSprite BattleButtonBG;
    public UISlicedSprite SocialButtonBG;
    public UISlicedSprite TrophyButtonBG;
    public UISlicedSprite VaultButtonBG;

    #endregion

    #region Summary Panel Parts

    public UILabel AllianceName;
    public UILabel AllianceMembers;
    public UILabel AllianceTrophies;
    public UISprite FlagPrimary1;
    public UISprite FlagSecondary1;
    public UISprite FlagTertiary1;
    public UISprite FlagPrimary2;
    public UISprite FlagSecondary2;
    public UISprite FlagTertiary2;

    #endregion

    #region Social Panel Parts

    public nui_AutoSizedGridOrdered AllianceMemberGrid;
    public GameObject AllianceOnlineMemberTemplate;
    public GameObject AllianceOfflineMemberTemplate;
    public GameObject AlliancePendingMemberTemplate;
    public UILabel AnnouncementTitle;
    public UILabel AnnouncementMessage;
    public UILabel ActivityLog;
    public UILabel RaidLog;
    public nui_AutoSizedGridOrdered ChatGrid;
    public GameObject ChatTemplate;
    public GameObject EditAnnouncementButton;
    public UIInput ChatInput;
    public nui_AutoSizedGridOrdered AllianceBoostGrid;
    public GameObject AllianceBoostTemplate;
    public UILabel AllianceBoostName;
    public UILabel AllianceBoostDescription;
    public UILabel AllianceBoostCost;
    /// <summary>
    /// Counters that Init sets with SetValue for the first display; later storage changes reach
    /// them through AnimateValue in UpdateVaultCurrencies.
    /// </summary>
    public iLabel AllianceGemStorage;
    public iLabel AllianceGoldStorage;
    
    /// <summary>
    /// Id of the alliance boost shown in the vault shop, which is what
    /// PurchaseSelectedAllianceBoost buys. RebuildAllianceBoosts resets it to 0 before picking a
    /// default, so the early return in SelectAllianceBoostNode does not swallow that pick.
    /// </summary>
    private int SelectedAllianceBoost;
    
    /// <summary>
    /// Set in Init. Show and Show(bool) treat a non-null value as the menu being open, and Hide
    /// removes that instance's UI by its _mID.
    /// </summary>
    public static AllianceMenu ActiveInstance;

    /// <summary>
    /// Set by Show(true): the next opening goes to the battle tab at the raid's current state.
    /// </summary>
    private static bool OpenOnRaid;
    
    #endregion

    #region Trophy Panel Parts

    public nui_AutoSizedGridOrdered AchievementGrid;
    public GameObject AchievementTemplate;
    public nui_AutoSizedGridOrdered LeaderboardGrid;
    public GameObject LeaderboardTemplate;
    public GameObject LoadingLeaderboardContainer;
    
    /// <summary>
    /// Rows from the last OnAllianceLeaderboardReceived. While this is null, opening the
    /// leaderboard sends a request and shows the loading container; afterwards the rows are redrawn
    /// from this list with no new request.
    /// </summary>
    private List<AllianceListData> cachedLeaderboardData;
    
    #endregion

    #region Battle Panel Parts

    /// <summary>
    /// Only one of these two shows on the encounter-details screen: BeginButton in the Preview
    /// variant, TapToReturn in the Info variant.
    /// </summary>
    public GameObject Battle_EncounterDetails_TapToReturn;
    public GameObject Battle_EncounterDetails_BeginButton;
    public nui_AutoSizedGridOrdered RaidGrid;
    public GameObject RaidTemplate;
    public UILabel SelectedRaidName;
    public UILabel SelectedRaidDescription;
    public UILabel SelectedRaidInfo;
    public UILabel SelectedRaidAllianceGold;
    public UISprite SelectedRaidBanner;
    public UILabel EncounterDetailsName;
    public UILabel EncounterDetailsDescription;
    public UILabel EncounterDetailsInfo;
    public UILabel EncounterDetailsObjective;
    public UILabel EncounterDetailsTimeRemaining;
    public UISprite EncounterDetailsBanner;
    public UILabel BattleSelectionName;
    public UILabel BattleSelectionProgress;
    public UILabel BattleSelectionInfo;
    public UILabel BattleSelectionObjective;
    public UILabel BattleSelectionTimeRemaining;
    public UISprite BattleSelectionBanner;
    /// <summary>
    /// The three fighter slots map to SelectedCharacters indexes 0, 1 and 2 in
    /// UpdateSlotSelections, and each Remove button shows only while its slot holds a character.
    /// </summary>
    public iCharacterNode CharacterSlot1;
    public iCharacterNode CharacterSlot2;
    public iCharacterNode CharacterSlot3;
    public GameObject RemoveCharacter1;
    public GameObject RemoveCharacter2;
    public GameObject RemoveCharacter3;
    public iBattleBoost BattleBoostSlot;
    public UISlicedSprite StartBattleButtonBG;
    public nui_AutoSizedGridOrdered CharacterGrid;
    public GameObject CharacterNodeTemplate;
    public nui_AutoSizedGridOrdered BattleBoostGrid;
    public GameObject BattleBoostTemplate;
    public UILabel SelectedBattleCharacter_Name;
    public UILabel SelectedBattleCharacter_Stats;
    public UILabel SelectedBattleCharacter_TrainingCost;
    public UILabel SelectedBattleCharacter_ButtonText;
    public UILabel SelectedBattleBoost_Name;
    public UILabel SelectedBattleBoost_Description;
    public UILabel SelectedBattleBoost_Cost;
    public UILabel SelectedBattleBoost_ButtonText;
    public UISlicedSprite SelectedBattleBoost_ButtonBG;

    /// <summary>
    /// Highlighted node in the fighter grid. Selecting this same node a second time acts on it
    /// (select, finish training or train) instead of only highlighting it.
    /// </summary>
    private iSelectableButton selectedBattleCharacter_Button;
    /// <summary>
    /// Highlighted node in the boost grid. Selecting the same node again equips the boost if it is
    /// owned, or buys it otherwise.
    /// </summary>
    private iSelectableButton selectedBattleBoost_Button;
    /// <summary>
    /// GameMetadata.AllianceRaids key used by every raid-detail, encounter and timer lookup. Init
    /// sets it from the active raid and SelectRaidNode from a tapped raid node; otherwise it keeps
    /// its default 0.
    /// </summary>
    private int SelectedRaid;
    /// <summary>
    /// Battle boost id sent with StartRaidBattle and saved to PlayerPrefs. -1 means none is chosen,
    /// and Init restores a saved id only while the account still holds a positive count of it.
    /// </summary>
    private int SelectedBattleBoost = -1;

    /// <summary>
    /// The characters selected for the activeBattle.
    /// </summary>
    private List<CharacterData> SelectedCharacters = new List<CharacterData>();

    /// <summary>
    /// Index into SelectedCharacters (0 to 2) that the fighter picker fills. The characterSlot
    /// buttons set it before opening the picker.
    /// </summary>
    private int activeCharacterSelectionSlot = 1;

    #endregion

    #region Menu Show/Hide Methods

    /// <summary>
    /// Three outcomes. With alliance data loaded, it displays the menu unless it is already open.
    /// With an alliance id but no data, it shows a wait message, registers ShowDelayed to run once
    /// AllianceDataLoaded reports data, and requests that data. With no alliance, it opens the
    /// alliance selection menu instead.
    /// </summary>
    public static void Show()
    {
		if (Account.Alliance == null)
		{
			if (Account.account.AllianceGuid != System.Guid.Empty)
			{
				iWait.Show("Loading Alliance...");
				// ShowDelayed hides the wait message and re-enters Show, which then finds
				// Account.Alliance set and reaches DisplayUI.
				AlertManager.RegisterConditionalEvent(AllianceDataLoaded, ShowDelayed, new object[0]);
				GameOperations.RequestAllianceData();
			}
			else
			{
				AllianceSelectionMenu.Show();
			}
		}
		else if (ActiveInstance == null) 
        { 
            DisplayUI("AllianceMenu");
        }
    }

    /// <summary>
    /// Show, from a button that must not be pressed twice: false when the menu is already open.
    /// With showRaid (back from a raid battle) the menu opens on the battle tab instead of the chat.
    /// </summary>
    public static bool Show(bool showRaid)
    {
        if (ActiveInstance != null)
            return false;
        // Read and cleared in Init. If Show ends at the selection menu instead, the flag stays set
        // until the next Init runs.
        OpenOnRaid = showRaid;
        Show();
        return true;
    }

	/// <summary>
	/// Condition checked for the pending load that Show registers; it turns true as soon as
	/// Account.Alliance is filled.
	/// </summary>
	public static bool AllianceDataLoaded()
	{
		return Account.Alliance != null;
	}

	public static void ShowDelayed(object obj)
	{
		iWait.Hide();
		Show();
	}

    /// <summary>
    /// Does nothing when no menu instance is open.
    /// </summary>
    public static void Hide()
    {
        if (ActiveInstance != null)
        {
            RemoveUI(ActiveInstance._mID);
        }
    }

    #endregion

    #region iManager Overrides

    public override void Init()
    {
        base.Init();
        // From here on, Show and Show(bool) treat the menu as open and will not display a second
        // one.
        ActiveInstance = this;
        PlayerPrefs.SetString("LastMenu", "AllianceMenu");
		// Every subscription in this block has a matching removal in OnClose. Adding an event to
		// one list without the other would leave a handler running on a closed menu.
		GameOperations.OnAllianceGemStorageModified += OnAllianceGemStorageModified;
		GameOperations.OnAllianceGoldStorageModified += OnAllianceGoldStorageModified;
        GameOperations.OnAllianceMemberLoggedIn += OnAllianceMemberLoggedIn;
        GameOperations.OnAllianceMemberLoggedOff += OnAllianceMemberLoggedOff;
        GameOperations.OnAllianceMemberAdded += OnAllianceMemberAdded;
        GameOperations.OnAllianceMembershipRequested += OnAllianceMembershipRequested;
        GameOperations.OnAllianceMembershipRequestAccepted += OnAllianceMembershipRequestAccepted;
        GameOperations.OnAllianceMembershipRequestRejected += OnAllianceMembershipRequestRejected;
        GameOperations.OnAllianceMemberLeftAlliance += OnAllianceMemberLeftAlliance;
        GameOperations.OnAllianceMemberPromoted += OnAllianceMemberPromoted;
        GameOperations.OnAllianceMemberDemoted += OnAllianceMemberDemoted;
        GameOperations.OnAllianceAnnouncementReceived += OnAllianceAnnouncementReceived;
        GameOperations.OnAllianceChatLogModified += OnAllianceChatLogModified;
        GameOperations.OnAllianceActivityLogModified += OnAllianceActivityLogModified;
        GameOperations.OnAllianceRaidLogModified += OnAllianceRaidLogModified;
        GameOperations.OnAllianceLeaderboardReceived += OnAllianceLeaderboardReceived;
        GameOperations.OnAllianceRaidStarted += OnAllianceRaidStarted;
        GameOperations.OnAllianceRaidCompleted += OnAllianceRaidCompleted;
        GameOperations.OnAllianceRaidEncounterStarted += OnAllianceRaidEncounterStarted;
        GameOperations.OnAllianceRaidEncounterCompleted += OnAllianceRaidEncounterCompleted;
        GameOperations.OnAllianceBoostActivated += OnAllianceBoostActivated;
        GameOperations.OnAllianceAchievementModified += OnAllianceAchievementModified;
        // Training completion comes from the fighter nodes, not from GameOperations; it refreshes
        // the highlighted node's labels.
        CharacterSelectionNode.OnCharacterTrainingCompleted += OnCharacterTrainingCompleted;
        // Three null entries make the slot list indexable as 0 to 2 before the saved slots below
        // are written into it. VerifyCharacters and OnClose also rely on exactly three entries.
        SelectedCharacters = new List<CharacterData>();
        SelectedCharacters.Add(null);
        SelectedCharacters.Add(null);
        SelectedCharacters.Add(null);
        // Templates stay inactive, so GetComponentsInChildren calls made without includeInactive
        // (as in SelectAllianceBoostNode) see only the active clones. Each Create method activates
        // its own clone.
        AchievementTemplate.SetActive(false);
        AllianceBoostTemplate.SetActive(false);
        RaidTemplate.SetActive(false);
        BattleBoostTemplate.SetActive(false);
        CharacterNodeTemplate.SetActive(false);
        ChatTemplate.SetActive(false);
        AllianceOnlineMemberTemplate.SetActive(false);
        AllianceOfflineMemberTemplate.SetActive(false);
        AlliancePendingMemberTemplate.SetActive(false);
        LeaderboardTemplate.SetActive(false);
        iQuickTab.Create();
        // Restores the slots saved by OnClose. A saved id is used only when Account.HasCharacter
        // accepts it and that character IsDeployable; otherwise the slot stays null. Example:
        // AMLCS2 = 14 with character 14 deployable puts it at slot index 1.
        if (PlayerPrefs.HasKey("AMLCS1"))
        {
            int c = PlayerPrefs.GetInt("AMLCS1");
            if (Account.HasCharacter(c) && Account.Characters[c].IsDeployable)
            {
                SelectedCharacters[0] = Account.Characters[c];
            }
        }
        if (PlayerPrefs.HasKey("AMLCS2"))
        {
            int c = PlayerPrefs.GetInt("AMLCS2");
            if (Account.HasCharacter(c) && Account.Characters[c].IsDeployable)
            {
                SelectedCharacters[1] = Account.Characters[c];
            }
        }
        if (PlayerPrefs.HasKey("AMLCS3"))
        {
            int c = PlayerPrefs.GetInt("AMLCS3");
            if (Account.HasCharacter(c) && Account.Characters[c].IsDeployable)
            {
                SelectedCharacters[2] = Account.Characters[c];
            }
        }
        // The saved boost comes back only while Account.BattleBoosts holds a count above 0 for it;
        // otherwise SelectedBattleBoost stays -1.
        if (PlayerPrefs.HasKey("AMLBS"))
        {
            int c = PlayerPrefs.GetInt("AMLBS");
            if (Account.BattleBoosts.ContainsKey(c) && Account.BattleBoosts[c] > 0)
            {
                SelectedBattleBoost = c;
            }
        }
        // With no active raid, SelectedRaid keeps its default 0 until a raid node is tapped.
        if (Account.Alliance != null && Account.Alliance.ActiveRaid != null)
        {
            SelectedRaid = Account.Alliance.ActiveRaid.Id;
        }
		// IsNumber and StaticFirst are set before SetValue, so the first value is shown under
		// these settings without animation.
		AllianceGemStorage.IsNumber = true;
		AllianceGemStorage.StaticFirst = false;
        AllianceGemStorage.SetValue(Account.Alliance.StoredGems);
		AllianceGoldStorage.IsNumber = true;
		AllianceGoldStorage.StaticFirst = false;
		AllianceGoldStorage.SetValue(Account.Alliance.StoredGold);
        // Flags and member list are drawn once here; the member list is then redrawn by the
        // membership events.
        UpdateAllianceFlags();
        RebuildAllianceMembers();
        // The chat tab is the default. With OpenOnRaid set, the battle tab replaces it right
        // after, at whichever raid state SelectRaidMenu finds.
        ShowSocialMenu_ChatLog();
        if (OpenOnRaid)
        {
            OpenOnRaid = false;
            SelectRaidMenu();
        }
    }
    
    public override void OnClose()
    {
        base.OnClose();
        GameOperations.OnAllianceGemStorageModified -= OnAllianceGemStorageModified;
        GameOperations.OnAllianceGoldStorageModified -= OnAllianceGoldStorageModified;
        GameOperations.OnAllianceMemberLoggedIn -= OnAllianceMemberLoggedIn;
        GameOperations.OnAllianceMemberLoggedOff -= OnAllianceMemberLoggedOff;
        GameOperations.OnAllianceMemberAdded -= OnAllianceMemberAdded;
        GameOperations.OnAllianceMembershipRequested -= OnAllianceMembershipRequested;
        GameOperations.OnAllianceMembershipRequestAccepted -= OnAllianceMembershipRequestAccepted;
        GameOperations.OnAllianceMembershipRequestRejected -= OnAllianceMembershipRequestRejected;
        GameOperations.OnAllianceMemberLeftAlliance -= OnAllianceMemberLeftAlliance;
        GameOperations.OnAllianceMemberPromoted -= OnAllianceMemberPromoted;
        GameOperations.OnAllianceMemberDemoted -= OnAllianceMemberDemoted;
        GameOperations.OnAllianceAnnouncementReceived -= OnAllianceAnnouncementReceived;
        GameOperations.OnAllianceChatLogModified -= OnAllianceChatLogModified;
        GameOperations.OnAllianceActivityLogModified -= OnAllianceActivityLogModified;
        GameOperations.OnAllianceRaidLogModified -= OnAllianceRaidLogModified;
        GameOperations.OnAllianceLeaderboardReceived -= OnAllianceLeaderboardReceived;
        GameOperations.OnAllianceRaidStarted -= OnAllianceRaidStarted;
        GameOperations.OnAllianceRaidCompleted -= OnAllianceRaidCompleted;
        GameOperations.OnAllianceRaidEncounterStarted -= OnAllianceRaidEncounterStarted;
        GameOperations.OnAllianceRaidEncounterCompleted -= OnAllianceRaidEncounterCompleted;
        GameOperations.OnAllianceBoostActivated -= OnAllianceBoostActivated;
        GameOperations.OnAllianceAchievementModified -= OnAllianceAchievementModified;
        CharacterSelectionNode.OnCharacterTrainingCompleted -= OnCharacterTrainingCompleted;
        // Saves each slot's CharacterID under the keys Init reads, or -1 for an empty slot. The
        // guard skips this when the list does not have its three entries.
        if (SelectedCharacters != null && SelectedCharacters.Count == 3)
        {
            if (SelectedCharacters[0] != null)
            {
                PlayerPrefs.SetInt("AMLCS1", SelectedCharacters[0].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("AMLCS1", -1);
            }
            if (SelectedCharacters[1] != null)
            {
                PlayerPrefs.SetInt("AMLCS2", SelectedCharacters[1].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("AMLCS2", -1);
            }
            if (SelectedCharacters[2] != null)
            {
                PlayerPrefs.SetInt("AMLCS3", SelectedCharacters[2].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("AMLCS3", -1);
            }
        }
        // The boost id is saved even when it is -1, so a cleared choice stays cleared next time.
        PlayerPrefs.SetInt("AMLBS",SelectedBattleBoost);
        // PlayerPrefs.Save writes the values to storage now rather than waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }

    public override void OnEnterFrame()
    {
        base.OnEnterFrame();
        // The countdown label is redrawn every frame, but only while the fighter-selection screen
        // is in the hierarchy. UpdateEncounterTimer needs an active raid and encounter, which that
        // screen's entry points provide.
        if (Panel_Base_Battle_BattleCharacterSelection.activeInHierarchy)
        {
            UpdateEncounterTimer();
        }
    }

    #endregion

    #region Event Propagation
    
    /// <summary>
    /// Top-level tab switch: shows the battle pair, hides the other three pairs and marks the
    /// battle tab button. Each sub-screen method calls it first and then picks one child panel.
    /// </summary>
    public void ShowBattleMenu()
    {
        Panel_Base_Battle.SetActive(true);
        Panel_Overlay_Battle.SetActive(true);
        Panel_Base_Social.SetActive(false);
        Panel_Overlay_Social.SetActive(false);
        Panel_Base_Trophy.SetActive(false);
        Panel_Overlay_Trophy.SetActive(false);
        Panel_Base_Vault.SetActive(false);
        Panel_Overlay_Vault.SetActive(false);
        BattleButtonBG.spriteName = "9slice_button";
        SocialButtonBG.spriteName = "button_inactive";
        TrophyButtonBG.spriteName = "button_inactive";
        VaultButtonBG.spriteName = "button_inactive";
    }
    
    public void ShowBattleMenu_RaidDetails()
    {
        ShowBattleMenu();
        Panel_Base_Battle_RaidDetails.SetActive(true);
        Panel_Base_Battle_RaidSelection.SetActive(false);
        Panel_Base_Battle_EncounterDetails.SetActive(false);
        Panel_Base_Battle_BattleCharacterSelection.SetActive(false);
        Panel_Overlay_Battle_RaidDetails.SetActive(true);
        Panel_Overlay_Battle_RaidSelection.SetActive(false);
        Panel_Overlay_Battle_EncounterDetails.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection.SetActive(false);
        // Reads SelectedRaid, so SelectRaidNode sets it before calling here.
        AllianceRaid raid = GameMetadata.AllianceRaids[SelectedRaid];
        SelectedRaidName.text = raid.Name;
        SelectedRaidDescription.text = raid.Description;
        SelectedRaidInfo.text = string.Format("Level {0}+", raid.RecommendedLevel);
        DisplayUtils.SetRegionBanner(raid.BannerAtlasId, raid.BannerId, SelectedRaidBanner);
        // Called after the details panel is activated, because UpdateVaultCurrencies writes
        // SelectedRaidAllianceGold only while that label is active in the hierarchy.
        UpdateVaultCurrencies();
    }

    public void ShowBattleMenu_RaidSelection()
    {
        ShowBattleMenu();
        Panel_Base_Battle_RaidDetails.SetActive(false);
        Panel_Base_Battle_RaidSelection.SetActive(true);
        Panel_Base_Battle_EncounterDetails.SetActive(false);
        Panel_Base_Battle_BattleCharacterSelection.SetActive(false);
        Panel_Overlay_Battle_RaidDetails.SetActive(false);
        Panel_Overlay_Battle_RaidSelection.SetActive(true);
        Panel_Overlay_Battle_EncounterDetails.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection.SetActive(false);
        RebuildRaids();
    }
    
    public void ShowBattleMenu_EncounterDetails()
    {
        ShowBattleMenu();
        Panel_Base_Battle_RaidDetails.SetActive(false);
        Panel_Base_Battle_RaidSelection.SetActive(false);
        Panel_Base_Battle_EncounterDetails.SetActive(true);
        Panel_Base_Battle_BattleCharacterSelection.SetActive(false);
        Panel_Overlay_Battle_RaidDetails.SetActive(false);
        Panel_Overlay_Battle_RaidSelection.SetActive(false);
        Panel_Overlay_Battle_EncounterDetails.SetActive(true);
        Panel_Overlay_Battle_BattleCharacterSelection.SetActive(false);
        AllianceRaidData raidData = Account.Alliance.ActiveRaid;
        AllianceRaid raid = GameMetadata.AllianceRaids[SelectedRaid];
        // Picks the selected raid's encounter whose ProgressionOrder equals the raid's
        // CurrentStage; this needs Account.Alliance.ActiveRaid to be set. Example: encounter ids
        // [10, 11, 12] with orders 1, 2, 3 and CurrentStage 2 give encounter 11 and "Stage 2 of
        // 3".
        AllianceRaidEncounter encounter = raid.Encounters.Select(id => GameMetadata.AllianceRaidEncounters[id]).FirstOrDefault(i => i.ProgressionOrder == Account.Alliance.ActiveRaid.CurrentStage);
        // With no matching stage, the panel opens but its labels keep whatever they showed before.
        if (encounter == null)
        {
            return;
        }
        EncounterDetailsName.text = encounter.Name;
        EncounterDetailsDescription.text = encounter.Description;
        EncounterDetailsInfo.text = string.Format("Stage {0} of {1}", encounter.ProgressionOrder, raid.Encounters.Count);
        EncounterDetailsObjective.text = string.Format("Objective: {0}", encounter.Objective);
        // Shows the encounter's full Duration as a fixed time; the running countdown is drawn by
        // UpdateEncounterTimer on the fighter screen.
        EncounterDetailsTimeRemaining.text = DisplayUtils.ConvertSecondsToTimeString(encounter.Duration);
        DisplayUtils.SetRegionBanner(encounter.BannerAtlasId, encounter.BannerId, EncounterDetailsBanner);
    }
    
    public void ShowBattleMenu_CharacterSelection()
    {
        ShowBattleMenu();
        Panel_Base_Battle_RaidDetails.SetActive(false);
        Panel_Base_Battle_RaidSelection.SetActive(false);
        Panel_Base_Battle_EncounterDetails.SetActive(false);
        Panel_Base_Battle_BattleCharacterSelection.SetActive(true);
        Panel_Overlay_Battle_RaidDetails.SetActive(false);
        Panel_Overlay_Battle_RaidSelection.SetActive(false);
        Panel_Overlay_Battle_EncounterDetails.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection.SetActive(true);
    }

    public void ShowBattleMenu_CharacterSelection_Main()
    {
        ShowBattleMenu();
        ShowBattleMenu_CharacterSelection();
        Panel_Base_Battle_BattleCharacterSelection_CharacterSelection.SetActive(true);
        Panel_Base_Battle_BattleCharacterSelection_SelectBoostModal.SetActive(false);
        Panel_Base_Battle_BattleCharacterSelection_SelectFighterModal.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection_CharacterSelection.SetActive(true);
        Panel_Overlay_Battle_BattleCharacterSelection_SelectBoostModal.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection_SelectFighterModal.SetActive(false);
        // Precondition: ActiveRaid and its ActiveEncounter are non-null. SelectRaidMenu and
        // OnEncounterNodeTapped check this before calling, and the encounter metadata is looked up
        // by the running encounter's Id.
        AllianceRaid raid = GameMetadata.AllianceRaids[SelectedRaid];
        AllianceRaidEncounter encounter = GameMetadata.AllianceRaidEncounters[Account.Alliance.ActiveRaid.ActiveEncounter.Id];
        AllianceRaidData raidData = Account.Alliance.ActiveRaid;
        AllianceRaidEncounterData encounterData = Account.Alliance.ActiveRaid.ActiveEncounter;
        BattleSelectionName.text = encounter.Name;
        // Example: HordeCounter 12 and HordeSize 40 read as "<ProgressPrefix>: 12 / 40".
        BattleSelectionProgress.text = string.Format("{0}: {1} / {2}", encounter.ProgressPrefix, encounterData.HordeCounter, encounter.HordeSize);
        // The stage number here comes from CurrentStage, while the details screen uses the matched
        // encounter's ProgressionOrder.
        BattleSelectionInfo.text = string.Format("Stage {0} of {1}", raidData.CurrentStage, raid.Encounters.Count);
        BattleSelectionObjective.text = string.Format("Objective: {0}", encounter.Objective);
        DisplayUtils.SetRegionBanner(encounter.BannerAtlasId, encounter.BannerId, BattleSelectionBanner);
        UpdateEncounterTimer();
        // Redraws the three slots and the boost, and recolours the start button through
        // VerifyCharacters.
        UpdateSlotSelections();
    }

    public void ShowBattleMenu_CharacterSelection_SelectBoost()
    {
        ShowBattleMenu();
        ShowBattleMenu_CharacterSelection();
        Panel_Base_Battle_BattleCharacterSelection_CharacterSelection.SetActive(false);
        Panel_Base_Battle_BattleCharacterSelection_SelectBoostModal.SetActive(true);
        Panel_Base_Battle_BattleCharacterSelection_SelectFighterModal.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection_CharacterSelection.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection_SelectBoostModal.SetActive(true);
        Panel_Overlay_Battle_BattleCharacterSelection_SelectFighterModal.SetActive(false);
        // The boost list is rebuilt each time the modal opens, so ownership counts and the
        // highlight start fresh.
        RebuildBoostSelections();
    }

    public void ShowBattleMenu_CharacterSelection_SelectFighter()
    {
        ShowBattleMenu();
        ShowBattleMenu_CharacterSelection();
        Panel_Base_Battle_BattleCharacterSelection_CharacterSelection.SetActive(false);
        Panel_Base_Battle_BattleCharacterSelection_SelectBoostModal.SetActive(false);
        Panel_Base_Battle_BattleCharacterSelection_SelectFighterModal.SetActive(true);
        Panel_Overlay_Battle_BattleCharacterSelection_CharacterSelection.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection_SelectBoostModal.SetActive(false);
        Panel_Overlay_Battle_BattleCharacterSelection_SelectFighterModal.SetActive(true);
        // The fighter list is rebuilt each time the picker opens, so it leaves out whoever
        // currently sits in a slot.
        RebuildCharacterSelections();
    }
    
    /// <summary>
    /// Info variant, reached from the encounterinfo button: shows TapToReturn instead of the begin
    /// button.
    /// </summary>
    public void ShowBattleMenu_EncounterDetails_Info()
    {
        ShowBattleMenu();
        ShowBattleMenu_EncounterDetails();
        Battle_EncounterDetails_BeginButton.SetActive(false);
        Battle_EncounterDetails_TapToReturn.SetActive(true);
    }

    /// <summary>
    /// Preview variant, chosen by SelectRaidMenu when a raid runs but no encounter is active, so
    /// the begin button is shown.
    /// </summary>
    public void ShowBattleMenu_EncounterDetails_Preview()
    {
        ShowBattleMenu();
        ShowBattleMenu_EncounterDetails();
        Battle_EncounterDetails_BeginButton.SetActive(true);
        Battle_EncounterDetails_TapToReturn.SetActive(false);
    }

    public void ShowSocialMenu()
    {
        Panel_Base_Battle.SetActive(false);
        Panel_Overlay_Battle.SetActive(false);
        Panel_Base_Social.SetActive(true);
        Panel_Overlay_Social.SetActive(true);
        Panel_Base_Trophy.SetActive(false);
        Panel_Overlay_Trophy.SetActive(false);
        Panel_Base_Vault.SetActive(false);
        Panel_Overlay_Vault.SetActive(false);
        BattleButtonBG.spriteName = "button_inactive";
        SocialButtonBG.spriteName = "9slice_button";
        TrophyButtonBG.spriteName = "button_inactive";
        VaultButtonBG.spriteName = "button_inactive";
        // The announcement is refreshed on every social tab switch, which also re-evaluates the
        // leader-only edit button.
        SetAllianceAnnouncement();
    }

    public void ShowSocialMenu_ChatLog()
    {
        ShowSocialMenu();
        Panel_Base_Social_ActivityLog.SetActive(false);
        Panel_Base_Social_ChatLog.SetActive(true);
        Panel_Base_Social_RaidLog.SetActive(false);
        Panel_Overlay_Social_ActivityLog.SetActive(false);
        Panel_Overlay_Social_ChatLog.SetActive(true);
        Panel_Overlay_Social_RaidLog.SetActive(false);
        RebuildChatLog();
    }

    public void ShowSocialMenu_ActivityLog()
    {
        ShowSocialMenu();
        Panel_Base_Social_ActivityLog.SetActive(true);
        Panel_Base_Social_ChatLog.SetActive(false);
        Panel_Base_Social_RaidLog.SetActive(false);
        Panel_Overlay_Social_ActivityLog.SetActive(true);
        Panel_Overlay_Social_ChatLog.SetActive(false);
        Panel_Overlay_Social_RaidLog.SetActive(false);
        RebuildActivityLog();
    }

    public void ShowSocialMenu_RaidLog()
    {
        ShowSocialMenu();
        Panel_Base_Social_ActivityLog.SetActive(false);
        Panel_Base_Social_ChatLog.SetActive(false);
        Panel_Base_Social_RaidLog.SetActive(true);
        Panel_Overlay_Social_ActivityLog.SetActive(false);
        Panel_Overlay_Social_ChatLog.SetActive(false);
        Panel_Overlay_Social_RaidLog.SetActive(true);
        RebuildRaidLog();
    }
    
    public void ShowTrophyMenu()
    {
        Panel_Base_Battle.SetActive(false);
        Panel_Overlay_Battle.SetActive(false);
        Panel_Base_Social.SetActive(false);
        Panel_Overlay_Social.SetActive(false);
        Panel_Base_Trophy.SetActive(true);
        Panel_Overlay_Trophy.SetActive(true);
        Panel_Base_Vault.SetActive(false);
        Panel_Overlay_Vault.SetActive(false);
        BattleButtonBG.spriteName = "button_inactive";
        SocialButtonBG.spriteName = "button_inactive";
        TrophyButtonBG.spriteName = "9slice_button";
        VaultButtonBG.spriteName = "button_inactive";
    }

    public void ShowTrophyMenu_Achievements()
    {
        ShowTrophyMenu();
        Panel_Base_Trophy_Achievements.SetActive(true);
        Panel_Base_Trophy_Leaderboard.SetActive(false);
        Panel_Overlay_Trophy_Achievements.SetActive(true);
        Panel_Overlay_Trophy_Leaderboard.SetActive(false);
        RebuildAchievements();
    }

    public void ShowTrophyMenu_Leaderboard()
    {
        ShowTrophyMenu();
        Panel_Base_Trophy_Achievements.SetActive(false);
        Panel_Base_Trophy_Leaderboard.SetActive(true);
        Panel_Overlay_Trophy_Achievements.SetActive(false);
        Panel_Overlay_Trophy_Leaderboard.SetActive(true);
        // The reply to RequestAllianceLeaderboard arrives through OnAllianceLeaderboardReceived,
        // which hides the loading container and builds the rows.
        if (cachedLeaderboardData == null)
        {
            LoadingLeaderboardContainer.SetActive(true);
            GameOperations.RequestAllianceLeaderboard(LeaderboardTypes.Trophies);
        }
        else
        {
            LoadingLeaderboardContainer.SetActive(false);
            RebuildLeaderboards();
        }
    }
    
    public void ShowVaultMenu()
    {
        Panel_Base_Battle.SetActive(false);
        Panel_Overlay_Battle.SetActive(false);
        Panel_Base_Social.SetActive(false);
        Panel_Overlay_Social.SetActive(false);
        Panel_Base_Trophy.SetActive(false);
        Panel_Overlay_Trophy.SetActive(false);
        Panel_Base_Vault.SetActive(true);
        Panel_Overlay_Vault.SetActive(true);
        BattleButtonBG.spriteName = "button_inactive";
        SocialButtonBG.spriteName = "button_inactive";
        TrophyButtonBG.spriteName = "button_inactive";
        VaultButtonBG.spriteName = "9slice_button";
        // Counters are refreshed here because UpdateVaultCurrencies skips labels that are hidden
        // when storage changes.
        UpdateVaultCurrencies();
    }

	public void ShowVaultMenu_Boosts()
	{
		ShowVaultMenu();
		Panel_Base_Vault_Boosts.SetActive(true);
        Panel_Base_Vault_Upgrades.SetActive(false);
        Panel_Overlay_Vault_Boosts.SetActive(true);
        // Rebuilt on each opening, which also resets the shop selection to the last boost
        // GameMetadata.AllianceBoosts enumerates.
        RebuildAllianceBoosts();
	}
	
	public void ShowVaultMenu_Upgrades()
	{
		ShowVaultMenu();
        // Only the boost-shop panels are hidden here; the upgrades panel has no overlay partner
        // and nothing is rebuilt for it.
        Panel_Base_Vault_Boosts.SetActive(false);
        Panel_Base_Vault_Upgrades.SetActive(true);
        Panel_Overlay_Vault_Boosts.SetActive(false);
	}
    
    #endregion

    #region Summary Panel Methods

    private void UpdateAllianceFlags()
    {
        // Both flag sprite sets receive the same FlagData.
        DisplayUtils.SetAllianceFlag(Account.Alliance.FlagData, FlagPrimary1, FlagSecondary1, FlagTertiary1);
        DisplayUtils.SetAllianceFlag(Account.Alliance.FlagData, FlagPrimary2, FlagSecondary2, FlagTertiary2);
    }

    private void UpdateAllianceInfo()
    {
        AllianceName.text = Account.Alliance.Name;
        // The member count is the number of entries in Members; pending requests live in
        // PendingMembers and are not counted.
        AllianceMembers.text = Account.Alliance.Members.Count.ToString();
        AllianceTrophies.text = string.Format("₉ {0}", Account.Alliance.AllianceTrophies);
    }

    #endregion

    #region Social Panel Methods

    /// <summary>
    /// Redrawn whole on the membership events. Order: online members sorted by ascending Rank
    /// value, then every pending request, then offline members in the same rank order. OrderBy is
    /// stable, so equal ranks keep the dictionary's enumeration order.
    /// </summary>
    private void RebuildAllianceMembers()
    {
        // Also refreshes the name, member count and trophy labels, so the count follows joins and
        // departures.
        UpdateAllianceInfo();
        // Old nodes are destroyed through the grid's current objects array before that array is
        // replaced; null entries are skipped.
        foreach(Transform child in AllianceMemberGrid.objects)
        {
            if(child != null)
            {
                Destroy(child.gameObject);
            }
        }
        List<Transform> objectList = new List<Transform>();
        // Sorted once and walked twice, so the online and offline sections share one rank order.
        List<AllianceMemberData> members = Account.Alliance.Members.Values.OrderBy(i => i.Rank).ToList();
        // Create the online nodes
        foreach(AllianceMemberData member in members)
        {
            if(member.IsOnline)
            {
                objectList.Add(CreateAllianceOnlineMemberNode(member));
            }
        }
        // Create the pending membership nodes
        foreach(AlliancePendingMemberData member in Account.Alliance.PendingMembers.Values)
        {
            objectList.Add(CreateAlliancePendingMemberNode(member));
        }
        // Create the offline nodes
        foreach(AllianceMemberData member in members)
        {
            if(!member.IsOnline)
            {
                objectList.Add(CreateAllianceOfflineMemberNode(member));
            }
        }
        AllianceMemberGrid.objects = objectList.ToArray();
        AllianceMemberGrid.repositionNow = true;
    }

    private Transform CreateAllianceOnlineMemberNode(AllianceMemberData data)
    {
        GameObject node = Instantiate(AllianceOnlineMemberTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = AllianceOnlineMemberTemplate.transform.parent;
        nodeTransform.localPosition = AllianceOnlineMemberTemplate.transform.localPosition;
        nodeTransform.localScale = AllianceOnlineMemberTemplate.transform.localScale;
        Debug.Log(string.Format("Creating Online Member Node for {0}", data.Name));
        iAllianceMember nodeScript = node.GetComponent<iAllianceMember>();
        // A template without an iAllianceMember component yields a blank node rather than an
        // exception.
        if(nodeScript != null)
        {
            nodeScript.Set(data);
        }
        return nodeTransform;
    }

    private Transform CreateAlliancePendingMemberNode(AlliancePendingMemberData data)
    {
        // Same cloning steps as the online node, filled by the template's iPendingAllianceMember.
        GameObject node = Instantiate(AlliancePendingMemberTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = AlliancePendingMemberTemplate.transform.parent;
        nodeTransform.localPosition = AlliancePendingMemberTemplate.transform.localPosition;
        nodeTransform.localScale = AlliancePendingMemberTemplate.transform.localScale;
        iPendingAllianceMember nodeScript = node.GetComponent<iPendingAllianceMember>();
        if(nodeScript != null)
        {
            nodeScript.Set(data);
        }
        return nodeTransform;
    }

    private Transform CreateAllianceOfflineMemberNode(AllianceMemberData data)
    {
        // Offline nodes use their own template but the same iAllianceMember component as online
        // ones.
        GameObject node = Instantiate(AllianceOfflineMemberTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = AllianceOfflineMemberTemplate.transform.parent;
        nodeTransform.localPosition = AllianceOfflineMemberTemplate.transform.localPosition;
        nodeTransform.localScale = AllianceOfflineMemberTemplate.transform.localScale;
        iAllianceMember nodeScript = node.GetComponent<iAllianceMember>();
        if(nodeScript != null)
        {
            nodeScript.Set(data);
        }
        return nodeTransform;
    }

    private void SetAllianceAnnouncement()
    {
        AnnouncementTitle.text = Account.Alliance.AnnouncementTitle;
        AnnouncementMessage.text = Account.Alliance.AnnouncementMessage;
        // The edit button shows only when the player is listed in Members with Rank Leader. The
        // ContainsKey check comes first, so a player missing from Members gets the button hidden
        // rather than an exception from the indexer.
        EditAnnouncementButton.SetActive(Account.Alliance.Members.ContainsKey(Account.AccountID) && 
            Account.Alliance.Members[Account.AccountID].Rank == AllianceRanks.Leader);
    }

    private void RebuildActivityLog()
    {
        StringBuilder log = new StringBuilder();
        // Walks the list from the last entry to the first, so the last entry appears at the top.
        // Each line is the local short date, the short time, " - ", then the message, formatted in
        // the device's locale.
        for(int i = Account.Alliance.ActivityLog.Count - 1; i >= 0; i--)
        {
            AllianceLog entry = Account.Alliance.ActivityLog[i];
            log.Append(string.Format("{0} {1} - {2}\n", 
                entry.Timestamp.ToLocalTime().ToShortDateString(), entry.Timestamp.ToLocalTime().ToShortTimeString(), 
                entry.Message));
        }
        // An empty log leaves the label empty.
        ActivityLog.text = log.ToString();
    }

    private void RebuildChatLog()
    {
        foreach(Transform child in ChatGrid.objects)
        {
            if(child != null)
            {
                Destroy(child.gameObject);
            }
        }
        List<Transform> objectList = new List<Transform>();
        // Chat nodes are created last-first, so the final message in ChatLog becomes the grid's
        // first object. Any change to the log rebuilds every node.
        for(int i = Account.Alliance.ChatLog.Count - 1; i >= 0; i--)
        {
            ChatMessage message = Account.Alliance.ChatLog[i];
            objectList.Add(CreateChatNode(message));
        }
        ChatGrid.objects = objectList.ToArray();
        ChatGrid.repositionNow = true;
    }

    private Transform CreateChatNode(ChatMessage message)
    {
        GameObject node = Instantiate(ChatTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = ChatTemplate.transform.parent;
        nodeTransform.localPosition = ChatTemplate.transform.localPosition;
        nodeTransform.localScale = ChatTemplate.transform.localScale;
        iChatMessage nodeScript = node.GetComponent<iChatMessage>();
        if(nodeScript != null)
        {
            nodeScript.Set(message);
            nodeScript._Owner = this;
        }
        return nodeTransform;
    }

    private void RebuildRaidLog()
    {
        StringBuilder log = new StringBuilder();
        // Same format and last-first order as RebuildActivityLog, written to the RaidLog label.
        for(int i = Account.Alliance.RaidLog.Count - 1; i >= 0; i--)
        {
            AllianceLog entry = Account.Alliance.RaidLog[i];
            log.Append(string.Format("{0} {1} - {2}\n", 
                entry.Timestamp.ToLocalTime().ToShortDateString(), entry.Timestamp.ToLocalTime().ToShortTimeString(), 
                entry.Message));
        }
        RaidLog.text = log.ToString();
    }

	/// <summary>
	/// Only labels active in the hierarchy are touched. The vault counters animate to the new
	/// value, and the raid-details label shows the gold balance after the gold icon. Hidden labels
	/// are refreshed when ShowVaultMenu or ShowBattleMenu_RaidDetails opens them.
	/// </summary>
	private void UpdateVaultCurrencies()
	{
		if(AllianceGemStorage.gameObject.activeInHierarchy)
		{
			AllianceGemStorage.AnimateValue(Account.Alliance.StoredGems);
		}
		if(AllianceGoldStorage.gameObject.activeInHierarchy)
		{
			AllianceGoldStorage.AnimateValue(Account.Alliance.StoredGold);
		}
        if(SelectedRaidAllianceGold.gameObject.activeInHierarchy)
        {
			SelectedRaidAllianceGold.text = string.Format("Vault Balance: {0}{1}", DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold), Account.Alliance.StoredGold);
        }
	}

    /// <summary>
    /// Rebuilds the boost list (a boost that ran out shows as inactive again).
    /// </summary>
    public void RebuildActiveBoosts()
    {
        RebuildAllianceBoosts();
    }

    private void RebuildAllianceBoosts()
    {
        SelectedAllianceBoost = 0;
        foreach(Transform child in AllianceBoostGrid.objects)
        {
            if(child != null)
            {
                Destroy(child.gameObject);
            }
        }
        List<Transform> objectList = new List<Transform>();
        AllianceBoost defaultBoost = null;
        // defaultBoost ends as the last boost the dictionary enumerates, and that boost becomes
        // the shop's initial selection.
        foreach(AllianceBoost boost in GameMetadata.AllianceBoosts.Values)
        {
            objectList.Add(CreateAllianceBoostNode(boost));
            defaultBoost = boost;
        }
        AllianceBoostGrid.objects = objectList.ToArray();
        AllianceBoostGrid.repositionNow = true;
        // With no boosts in metadata nothing is selected and SelectedAllianceBoost stays 0.
        if(defaultBoost != null)
        {
            SelectAllianceBoostNode(defaultBoost.Id);
        }
    }
    
    private Transform CreateAllianceBoostNode(AllianceBoost boost)
    {
        GameObject node = Instantiate(AllianceBoostTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = AllianceBoostTemplate.transform.parent;
        nodeTransform.localPosition = AllianceBoostTemplate.transform.localPosition;
        nodeTransform.localScale = AllianceBoostTemplate.transform.localScale;
        // The component is used without a null check, so the template must carry an
        // iSelectableButton.
        iSelectableButton nodeScript = node.GetComponent<iSelectableButton>();
        nodeScript.SetSelected(false);
        nodeScript._ID = boost.Id;
        // includeInactive true reaches the sprite even when it starts disabled. Only a child named
        // exactly Background gets the boost icon.
        foreach(UISprite s in node.GetComponentsInChildren<UISprite>(true))
        {
            switch(s.name)
            {
                case "Background":
                    DisplayUtils.SetAllianceBoostIcon(boost, s);
                    break;
            }
        }
        return nodeTransform;
    }

    /// <summary>
    /// Does nothing if the id is already selected. Otherwise it marks only the matching node as
    /// selected and shows that boost's name, description and gem cost ("Active" while it runs).
    /// </summary>
    private void SelectAllianceBoostNode(int id)
    {
        if(SelectedAllianceBoost == id)
        {
            return;
        }
        // No includeInactive here: the inactive template is left out and only active clones are
        // marked.
        foreach(iSelectableButton node in AllianceBoostGrid.gameObject.GetComponentsInChildren<iSelectableButton>())
        {
            if(node._ID == id)
            {
                node.SetSelected(true);
            }
            else
            {
                node.SetSelected(false);
            }
        }
        SelectedAllianceBoost = id;
        AllianceBoost boost = GameMetadata.AllianceBoosts[id];
        AllianceBoostName.text = boost.Name;
        AllianceBoostDescription.text = boost.Description;
        AllianceBoostCost.text = string.Format("{0}{1}", DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems), boost.Cost);
        // A running boost shows "Active" in place of the price; Account decides what counts as
        // running.
        if(Account.HasActiveAllianceBoost(id))
        {
            AllianceBoostCost.text = "Active";
        }
    }

    #endregion

    #region Trophy Panel Methods

    private void RebuildAchievements()
    {
        foreach(Transform child in AchievementGrid.objects)
        {
            if(child != null)
            {
                Destroy(child.gameObject);
            }
        }
        List<Transform> objectList = new List<Transform>();
        // Every achievement in metadata gets a node, in the dictionary's enumeration order.
        foreach(AllianceAchievement achievement in GameMetadata.AllianceAchievements.Values)
        {
            objectList.Add(CreateAchievementNode(achievement));
        }
        AchievementGrid.objects = objectList.ToArray();
        AchievementGrid.repositionNow = true;
    }
    
    private Transform CreateAchievementNode(AllianceAchievement achievement)
    {
        GameObject node = Instantiate(AchievementTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = AchievementTemplate.transform.parent;
        nodeTransform.localPosition = AchievementTemplate.transform.localPosition;
        nodeTransform.localScale = AchievementTemplate.transform.localScale;
        // Each node is built from metadata alone, without reading Account.Alliance.Achievements.
        // Status_Incomplete shows, Status_Complete hides, progress reads "0 / Goal" and every
        // slider sits at 0. Example: Goal 50 with Reward 10 shows "0 / 50" and the gem icon
        // followed by +10.
        foreach(Transform t in node.GetComponentsInChildren<Transform>(true))
        {
            switch(t.name)
            {
                case "Status_Complete":
                    t.gameObject.SetActive(false);
                    break;
                case "Status_Incomplete":
                    t.gameObject.SetActive(true);
                    break;
            }
        }
        foreach(UILabel l in node.GetComponentsInChildren<UILabel>())
        {
            switch(l.name)
            {
                case "Name":
                    l.text = achievement.Name;
                    break;
                case "Description":
                    l.text = achievement.Description;
                    break;
                case "ProgressText":
                    l.text = string.Format("{0} / {1}", 0, achievement.Goal);
                    break;
                case "RewardText":
                    l.text = string.Format("{0}+{1}", DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems), achievement.Reward);
                    break;
            }
        }
        foreach(UISlider s in node.GetComponentsInChildren<UISlider>())
        {
            s.sliderValue = 0f;
        }
        return nodeTransform;
    }

    private void RebuildLeaderboards()
    {
        foreach(Transform child in LeaderboardGrid.objects)
        {
            if(child != null)
            {
                Destroy(child.gameObject);
            }
        }
        List<Transform> objectList = new List<Transform>();
        // Needs cachedLeaderboardData to be set; both callers ensure it (the else branch of
        // ShowTrophyMenu_Leaderboard and OnAllianceLeaderboardReceived). Rows follow the list's
        // order.
        foreach(AllianceListData item in cachedLeaderboardData)
        {
            objectList.Add(CreateLeaderboardNode(item));
        }
        LeaderboardGrid.objects = objectList.ToArray();
        LeaderboardGrid.repositionNow = true;
    }

    
    private Transform CreateLeaderboardNode(AllianceListData data)
    {
        GameObject node = Instantiate(LeaderboardTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = LeaderboardTemplate.transform.parent;
        nodeTransform.localPosition = LeaderboardTemplate.transform.localPosition;
        nodeTransform.localScale = LeaderboardTemplate.transform.localScale;
        iAllianceLeaderboardItem nodeScript = node.GetComponent<iAllianceLeaderboardItem>();
        if(nodeScript != null)
        {
            nodeScript.Set(data);
        }
        return nodeTransform;
    }

    #endregion
    
    #region Battle Panel Methods

    private void RebuildRaids()
    {
        foreach(Transform child in RaidGrid.objects)
        {
            if(child != null)
            {
                Destroy(child.gameObject);
            }
        }
        List<Transform> objectList = new List<Transform>();
        // Every raid in metadata is listed, in the dictionary's enumeration order.
        foreach(AllianceRaid raid in GameMetadata.AllianceRaids.Values)
        {
            objectList.Add(CreateRaidNode(raid));
        }
        RaidGrid.objects = objectList.ToArray();
        RaidGrid.repositionNow = true;
    }
    
    private Transform CreateRaidNode(AllianceRaid raid)
    {
        GameObject node = Instantiate(RaidTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = RaidTemplate.transform.parent;
        nodeTransform.localPosition = RaidTemplate.transform.localPosition;
        nodeTransform.localScale = RaidTemplate.transform.localScale;
        // Each iButton in the clone, inactive ones included, gets the raid's id so a press can
        // hand it to SelectRaidNode. DetailsButton is shown and Locked and OnCooldown are hidden
        // for every raid.
        foreach(iButton b in node.GetComponentsInChildren<iButton>(true))
        {
            b._ID = raid.Id;
            switch(b.name)
            {
                case "DetailsButton":
                    b.gameObject.SetActive(true);
                    break;
                case "Locked":
                    b.gameObject.SetActive(false);
                    break;
                case "OnCooldown":
                    b.gameObject.SetActive(false);
                    break;
            }
        }
        foreach(UILabel l in node.GetComponentsInChildren<UILabel>())
        {
            switch(l.name)
            {
                case "Title":
                    l.text = raid.Name;
                    break;
                case "Info":
                    l.text = string.Format("Level {0}+", raid.RecommendedLevel);
                    break;
            }
        }
        foreach(UISprite s in node.GetComponentsInChildren<UISprite>())
        {
            switch(s.name)
            {
                case "Banner":
                    DisplayUtils.SetRegionBanner(raid.BannerAtlasId, raid.BannerId, s);
                    break;
            }
        }
        return nodeTransform;
    }

    private void SelectRaidNode(int id)
    {
        // Remembers the tapped raid and opens its details; BeginRaid later asks to start this
        // SelectedRaid.
        SelectedRaid = id;
        ShowBattleMenu_RaidDetails();
    }

    private void UpdateSlotSelections()
    {
        // Slot widgets receive the entries as they are, null for an empty slot.
        CharacterSlot1.Set(SelectedCharacters[0]);
        CharacterSlot2.Set(SelectedCharacters[1]);
        CharacterSlot3.Set(SelectedCharacters[2]);
        RemoveCharacter1.SetActive(SelectedCharacters[0] != null);
        RemoveCharacter2.SetActive(SelectedCharacters[1] != null);
        RemoveCharacter3.SetActive(SelectedCharacters[2] != null);
        BattleBoostSlot.Set(SelectedBattleBoost);
        VerifyCharacters();
    }

    private void RebuildCharacterSelections()
    {
        foreach(Transform child in CharacterGrid.objects)
        {
            if(child != null)
            {
                Destroy(child.gameObject);
            }
        }
        CharacterSelectionNode defaultNode = null;
        List<Transform> objectList = new List<Transform>();
        List<CharacterData> characters = new List<CharacterData>();
        List<CharacterData> deployable = new List<CharacterData>();
        List<CharacterData> nondeployable = new List<CharacterData>();
        // Deployable characters come first, each group ordered by Boost from highest to lowest.
        // OrderBy followed by Reverse also reverses the order of equal Boost values. Example:
        // deployable Boosts 3, 7, 5 list as 7, 5, 3 before any character that is not deployable.
        foreach(CharacterData character in Account.Characters.Values)
        {
            if(character.IsDeployable)
            {
                deployable.Add(character);
            }
            else
            {
                nondeployable.Add(character);
            }
        }
        deployable = deployable.OrderBy(o => o.Boost).ToList();
        nondeployable = nondeployable.OrderBy(o => o.Boost).ToList();
        deployable.Reverse();
        nondeployable.Reverse();
        foreach(CharacterData c in deployable)
        {
            characters.Add(c);
        }
        foreach(CharacterData c in nondeployable)
        {
            characters.Add(c);
        }
        foreach(CharacterData c in characters)
        {
            if(c == null)
            {
                continue;
            }
            // Characters already in a slot, including the one in the slot being replaced, are left
            // out so that one character cannot fill two slots.
            if(SelectedCharacters.Contains(c))
            {
                continue;
            }
            // CharacterSelectionNode.Create receives objectList along with the template and this
            // menu, and the grid's objects come from that list.
            CharacterSelectionNode nodeScript = CharacterSelectionNode.Create(CharacterNodeTemplate, c, this, objectList);
            if(nodeScript != null)
            {
                if(defaultNode == null)
                {
                    defaultNode = nodeScript;
                }
            }
        }
        // The first node created is highlighted and its details shown. It is a fresh node, so
        // CharacterNodeSelected takes its highlight branch rather than acting on it. When every
        // character is slotted or none is owned, nothing is highlighted and the detail labels keep
        // their old text.
        if(defaultNode != null)
        {
            iSelectableButton defaultButton = defaultNode;
            CharacterNodeSelected(defaultButton);
        }
        CharacterGrid.objects = objectList.ToArray();
        CharacterGrid.repositionNow = true;
    }

    private void RebuildBoostSelections()
    {
        foreach(Transform child in BattleBoostGrid.objects)
        {
            if(child != null)
            {
                Destroy(child.gameObject);
            }
        }
        iBattleBoost defaultNode = null;
        List<BattleBoost> availableBoosts = new List<BattleBoost>();
        List<BattleBoost> trophyBoosts = new List<BattleBoost>();
        foreach(BattleBoost boost in GameMetadata.BattleBoosts.Values)
        {
            // Event boosts (EventId above 0) are listed only for the current world event, or when
            // Account.HasBattleBoost reports the boost as held.
            if(boost.EventId > 0 && boost.EventId != Account.CurrentWorldEventId && !Account.HasBattleBoost(boost.ID))
            {
                continue;
            }
            // Trophy-gated boosts go after the others. Non-trophy boosts sort by ascending
            // LevelRequirement and trophy boosts by ascending TrophyRequirement. Example: level
            // boosts needing 5 and 2 and a trophy boost needing 300 list as 2, 5, then 300.
            if(boost.TrophyRequirement > 0)
            {
                trophyBoosts.Add(boost);
            }
            else
            {
                availableBoosts.Add(boost);
            }
        }
        availableBoosts = availableBoosts.OrderBy(o => o.LevelRequirement).ToList();
        trophyBoosts = trophyBoosts.OrderBy(o => o.TrophyRequirement).ToList();
        List<BattleBoost> boosts = new List<BattleBoost>();
        foreach(BattleBoost boost in availableBoosts)
        {
            boosts.Add(boost);
        }
        foreach(BattleBoost boost in trophyBoosts)
        {
            boosts.Add(boost);
        }
        List<Transform> objectList = new List<Transform>();
        foreach(BattleBoost boost in boosts)
        {
            if(boost == null)
            {
                continue;
            }
            // A boost with LevelRequirement above 100 is listed only when Account.BattleBoosts has
            // a key for it, whatever its count.
            if(boost.LevelRequirement > 100 && !Account.BattleBoosts.ContainsKey(boost.ID))
            {
                continue;
            }
            GameObject node = Instantiate(BattleBoostTemplate) as GameObject;
            node.SetActive(true);
            node.transform.parent = BattleBoostTemplate.transform.parent;
            node.transform.localPosition = BattleBoostTemplate.transform.localPosition;
            node.transform.localScale = BattleBoostTemplate.transform.localScale;
            objectList.Add(node.transform);
            iBattleBoost nodeScript = node.GetComponent<iBattleBoost>();
            if(nodeScript != null)
            {
                nodeScript.Set(boost.ID);
                nodeScript._Owner = this;
                nodeScript._ID = boost.ID;
                // The boostNode type routes grid taps through ButtonPressed to BoostNodeSelected
                // with ownedOnly true.
                nodeScript._TYPE = "boostNode";
                nodeScript.SetSelected(false);
                if(defaultNode == null)
                {
                    defaultNode = nodeScript;
                }
            }
        }
        // Highlights the first listed boost without equipping it, as the fighter picker does.
        if(defaultNode != null)
        {
            iSelectableButton defaultButton = defaultNode;
            BoostNodeSelected(defaultButton);
        }
        BattleBoostGrid.objects = objectList.ToArray();
        BattleBoostGrid.repositionNow = true;
    }

    /// <summary>
    /// True unless all three slots are null, and the start button sprite follows the result.
    /// Example: [null, Knight, null] counts two empties and gives true; three empties give false.
    /// </summary>
    private bool VerifyCharacters()
    {
        bool result = true;
        int temp = 0;
        foreach(CharacterData c in SelectedCharacters)
        {
            if(c == null)
            {
                temp++;
            }
        }
        if(temp == 3)
        {
            result = false;
        }
        if(result == true)
        {
            StartBattleButtonBG.spriteName = "9slice_button";
        }
        else
        {
            StartBattleButtonBG.spriteName = "button_inactive";
        }
        return result;
    }

    #endregion

    #region Event Response

    private void OnCharacterTrainingCompleted(CharacterSelectionNode node)
    {
        // Training finished on the highlighted node. Clearing the highlight first makes the
        // reselection take the highlight branch, so the labels switch to the deployable state.
        if(selectedBattleCharacter_Button != null && selectedBattleCharacter_Button.gameObject == node.gameObject)
        {
            selectedBattleCharacter_Button = null;
            CharacterNodeSelected(node);
        }
    }

    private void CharacterNodeSelected(iSelectableButton node)
    {
        CharacterNodeSelected(node, false);
    }

    /// <summary>
    /// Two-step selection: a node that is not highlighted is only highlighted and described, and
    /// selecting the highlighted node again acts on it. trainedOnly is true for grid taps, where a
    /// second tap on a character that is not deployable does nothing. The selectFighter button
    /// passes false, so it can start or finish training.
    /// </summary>
    private void CharacterNodeSelected(iSelectableButton node,bool trainedOnly)
    {
        if(selectedBattleCharacter_Button == node)
        {
            CharacterData data = Account.Characters[node._ID];
            if(trainedOnly && !data.IsDeployable)
            {
                return;
            }
            if(data.IsDeployable)
            {
                SoundManager.ExecuteSoundEvent("SelectCharacter");
                // A deployable character goes into the slot chosen by
                // activeCharacterSelectionSlot, and the picker closes back to the main screen.
                SelectedCharacters[activeCharacterSelectionSlot] = data;
                ShowBattleMenu_CharacterSelection_Main();
            }
            else if(data.IsTraining)
            {
                // The highlight is cleared before the request, so the recursive call below takes
                // the highlight branch and redraws the labels for the new state.
                selectedBattleCharacter_Button = null;	
                // The cost is read before FinishTraining is called and passed to the logging call
                // afterwards.
                int cost = Account.GetCharacterInBarracks(node._ID).FinishTrainingCost;
                if(Account.FinishTraining(node._ID) == true)
                {
                    SoundManager.ExecuteSoundEvent("FinishCharacter");
                    ApmetrixCustom.virtualItem("Finished_Training", 1, data.GetName(), "Arena", cost, 0, 0);
                    CharacterNodeSelected(node);
                }
            }
            else
            {
                selectedBattleCharacter_Button = null;	
                // Neither deployable nor training, so Account.TrainFighter is asked to start
                // training. On false, the highlight stays cleared and the labels are not redrawn.
                if(Account.TrainFighter(node._ID) == true)
                {
                    SoundManager.ExecuteSoundEvent("TrainCharacter");
                    ApmetrixCustom.logEvent(ApmetrixCustom.EventType.TRAIN, "Trained", data.GetName(), "Arena");
                    CharacterNodeSelected(node);
                }
            }
        }
        else
        {
            // Ids missing from GameMetadata.Characters are ignored and the previous highlight
            // stays.
            if(GameMetadata.Characters.ContainsKey(node._ID) == false)
            {
                return;
            }
            if(selectedBattleCharacter_Button != null)
            {
                selectedBattleCharacter_Button.SetSelected(false);
            }
            SoundManager.ExecuteSoundEvent("MenuClick");
            node.SetSelected(true);
            selectedBattleCharacter_Button = node;
            CharacterData data = Account.Characters[node._ID];
            SelectedBattleCharacter_Name.text = data.GetName();
            // Example: defense 152.8 and offense 40.2 show the health icon with 152 and the attack
            // icon with 40.
            SelectedBattleCharacter_Stats.text =	DisplayUtils.GetStatIcon(StatTypes.Health) + " " + Mathf.Floor(data.GetDefense()).ToString() + " " +
                DisplayUtils.GetStatIcon(StatTypes.Attack) + " " + Mathf.Floor(data.GetOffense()).ToString();
            if(data.IsDeployable == true)
            {
                SelectedBattleCharacter_ButtonText.text = "Select!";
                SelectedBattleCharacter_TrainingCost.text = string.Empty;
            }
            else if(data.CompletionTime == DataUtils.MaxValue)
            {
                SelectedBattleCharacter_ButtonText.text = "Train!";
                SelectedBattleCharacter_TrainingCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + data.TrainingCurrencyCost.ToString();
            }
            else
            {
                SelectedBattleCharacter_ButtonText.text = "Finish!";
                SelectedBattleCharacter_TrainingCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + data.FinishTrainingCost.ToString();
            }
        }
    }

    private void BoostNodeSelected(iSelectableButton node)
    {
        BoostNodeSelected(node, false);
    }

    private void BoostNodeSelected(iSelectableButton node,bool ownedOnly)
    {
        // Same two-step as CharacterNodeSelected: a highlighted boost selected again is equipped
        // if owned and bought otherwise. ownedOnly (grid taps) stops a second tap from buying;
        // equipBattleBoost passes false.
        if(selectedBattleBoost_Button == node)
        {
            if(ownedOnly)
            {
                if(Account.BattleBoosts.ContainsKey(node._ID)==false || Account.BattleBoosts[node._ID]<1)
                {
                    return;
                }
            }
            if(Account.BattleBoosts.ContainsKey(node._ID) && Account.BattleBoosts[node._ID]>0)
            {
                SoundManager.ExecuteSoundEvent("SelectCharacter");
                SelectedBattleBoost = node._ID;
                ShowBattleMenu_CharacterSelection_Main();
            }
            else if (Account.PurchaseBattleBoost(node._ID, 1))
            {
                SoundManager.ExecuteSoundEvent("FinishCharacter");
                ApmetrixCustom.virtualItem("BattleBoost_Purchased", 1, GameMetadata.BattleBoosts[node._ID].Name, "Arena", GameMetadata.BattleBoosts[node._ID].PurchaseCost, 0, 0);
                BoostNodeSelected(node);
            }
        }
        else
        {
            if(GameMetadata.BattleBoosts.ContainsKey(node._ID) == false)
            {
                return;
            }
            BattleBoost data = GameMetadata.BattleBoosts[node._ID];
            if(selectedBattleBoost_Button != null)
            {
                selectedBattleBoost_Button.SetSelected(false);
            }
            SoundManager.ExecuteSoundEvent("MenuClick");
            node.SetSelected(true);
            selectedBattleBoost_Button = node;
            SelectedBattleBoost_Name.text = data.Name;
            SelectedBattleBoost_Description.text = data.Description;
            if(Account.BattleBoosts.ContainsKey(node._ID) && Account.BattleBoosts[node._ID]>0)
            {
                SelectedBattleBoost_ButtonText.text = "Equip Now!";
                SelectedBattleBoost_Cost.text = string.Empty;
            }
            else
            {
                SelectedBattleBoost_ButtonText.text = "Equip Now!";
                // Not owned: the button greys out and the price hides when trophies and then
                // castle level fall short, checked in that order. Otherwise the price shows with
                // its currency icon.
                if(Account.Trophies < data.TrophyRequirement)
                {
                    SelectedBattleBoost_ButtonBG.spriteName = "button_inactive";
                    SelectedBattleBoost_Cost.text = string.Empty;
                }
                else if(Account.CastleLevel < data.LevelRequirement)
                {
                    SelectedBattleBoost_ButtonBG.spriteName = "button_inactive";
                    SelectedBattleBoost_Cost.text = string.Empty;
                }
                else
                {
                    SelectedBattleBoost_ButtonBG.spriteName = "9slice_button";
                    SelectedBattleBoost_Cost.text = DisplayUtils.GetCurrencyIcon(data.PurchaseCurrencyType) + data.PurchaseCost.ToString();
                }
            }
        }
    }

    private void SelectRaidMenu()
    {
        // Clears an expired encounter first, then routes by raid state: with no raid, to the raid
        // list; with a raid but no active encounter, to the encounter preview; with an active
        // encounter, to fighter selection.
        UpdateRaidStatus();
        if(Account.Alliance.ActiveRaid == null)
        {
            ShowBattleMenu_RaidSelection();
        }
        else if(Account.Alliance.ActiveRaid.ActiveEncounter == null)
        {
			ShowBattleMenu_EncounterDetails_Preview();
        }
        else
        {
            ShowBattleMenu_CharacterSelection_Main();
        }
    }

    /// <summary>
    /// Clears Account.Alliance.ActiveRaid on the client once the active encounter's Duration has
    /// passed since its StartTime; a raid without an active encounter is left alone. Example:
    /// Duration 3600 with StartTime 3700 seconds before ServerTime.Now drops the raid, while 3500
    /// seconds keeps it.
    /// </summary>
    private void UpdateRaidStatus()
    {
        if(Account.Alliance.ActiveRaid == null)
        {
            return;
        }
        if(Account.Alliance.ActiveRaid.ActiveEncounter == null)
        {
            return;
        }
        AllianceRaidEncounter encounter = GameMetadata.AllianceRaidEncounters[Account.Alliance.ActiveRaid.ActiveEncounter.Id];
        if(ServerTime.Now-Account.Alliance.ActiveRaid.ActiveEncounter.StartTime >= TimeSpan.FromSeconds(encounter.Duration))
        {
            Account.Alliance.ActiveRaid = null;
        }
    }
    
    /// <summary>
    /// Time left is Duration minus the time since StartTime, rounded to whole seconds by
    /// Convert.ToInt32. Example: Duration 600 with 150.4 seconds elapsed gives 449.6, shown as 450
    /// seconds.
    /// </summary>
    private void UpdateEncounterTimer()
    {
        AllianceRaid raid = GameMetadata.AllianceRaids[SelectedRaid];
        AllianceRaidEncounter encounter = GameMetadata.AllianceRaidEncounters[Account.Alliance.ActiveRaid.ActiveEncounter.Id];
        AllianceRaidData raidData = Account.Alliance.ActiveRaid;
        AllianceRaidEncounterData encounterData = Account.Alliance.ActiveRaid.ActiveEncounter;
        TimeSpan deltaTime = ServerTime.Now - encounterData.StartTime;
        TimeSpan timeLeft = TimeSpan.FromSeconds(encounter.Duration);
        BattleSelectionTimeRemaining.text = DisplayUtils.ConvertSecondsToTimeString(Convert.ToInt32((timeLeft - deltaTime).TotalSeconds));

    }

    private void BeginRaid()
    {
        // Client-side checks before the request: a player missing from Members is ignored
        // silently, ranks below Captain get an alert, and the vault must hold at least the raid's
        // gold Cost. Example: Cost 5000 with 4200 stored shows the vault alert.
        if(!Account.Alliance.Members.ContainsKey(Account.AccountID))
        {
            return;
        }
        AllianceMemberData data = Account.Alliance.Members[Account.AccountID];
        // The comparison uses the AllianceRanks enum order, so any rank ordered below Captain is
        // refused.
        if(data.Rank < AllianceRanks.Captain)
        {
            iPushAlert.ShowAlert(string.Format("{0} rank is required to begin raids.", LogColors.WrapTitle(AllianceRanks.Captain.ToString())));
        }
        else if (Account.Alliance.StoredGold < GameMetadata.AllianceRaids[SelectedRaid].Cost)
        {
            iPushAlert.ShowAlert(string.Format("Not enough {0} in Vault.", LogCharacters.Gold));
        }
        else
        {
            GameOperations.RequestBeginAllianceRaid(SelectedRaid);
        }
    }

    private void BeginNextRaidEncounter()
    {
        // Same rank rule as BeginRaid, but without a vault cost check.
        if(!Account.Alliance.Members.ContainsKey(Account.AccountID))
        {
            return;
        }
        AllianceMemberData data = Account.Alliance.Members[Account.AccountID];
        if(data.Rank < AllianceRanks.Captain)
        {
            iPushAlert.ShowAlert(string.Format("{0} rank is required to begin raid battles.", LogColors.WrapTitle(AllianceRanks.Captain.ToString())));
        }
        else
        {
            GameOperations.RequestBeginNextAllianceRaidEncounter();
        }
    }

    /// <summary>
    /// An encounter picked on the raid map: the running one opens fighter selection for its battle,
    /// any other shows the battle tab at the raid's current state.
    /// </summary>
    public void OnEncounterNodeTapped(int encounterId)
    {
        // An expired encounter is cleared first, so tapping it after its time is up falls through
        // to SelectRaidMenu.
        UpdateRaidStatus();
        if (Account.Alliance.ActiveRaid != null && Account.Alliance.ActiveRaid.ActiveEncounter != null
            && Account.Alliance.ActiveRaid.ActiveEncounter.Id == encounterId)
        {
            ShowBattleMenu_CharacterSelection_Main();
        }
        else
        {
            SelectRaidMenu();
        }
    }

    /// <summary>
    /// Sends the filled slots and the equipped boost to the running encounter's battle; nothing
    /// while all three slots are empty (the start button shows inactive then).
    /// </summary>
    private void StartRaidBattle()
    {
        if(!VerifyCharacters())
        {
            return;
        }
        // Empty slots are dropped, so a battle can be sent with one or two fighters, and the ids
        // keep slot order. Example: [Knight, null, Archer] sends the Knight's id and then the
        // Archer's.
        List<int> characterIds = SelectedCharacters.Where(c => c != null).Select(c => c.CharacterID).ToList();
        // SelectedBattleBoost is sent as it is, which is -1 when none is chosen.
        GameOperations.RequestStartAllianceRaidEncounterBattle(characterIds, SelectedBattleBoost);
    }

    /// <summary>
    /// The button names no achievement: the reward of each one whose goal the alliance has reached
    /// and whose reward is not yet collected is asked for.
    /// </summary>
    private void CollectAllianceAchievementReward()
    {
        // Reached means not yet HasCompleted, present in metadata, and Progress at or above Goal.
        // Example: Progress 50 with Goal 50 qualifies, while 49 does not.
        List<AllianceAchievementData> reached = Account.Alliance.Achievements.Values.Where(a => !a.HasCompleted
            && GameMetadata.AllianceAchievements.ContainsKey(a.Id) && a.Progress >= GameMetadata.AllianceAchievements[a.Id].Goal).ToList();
        if(reached.Count == 0)
        {
            iPushAlert.ShowAlert("No achievement reward to collect.");
        }
        // One request per reached achievement; nothing here changes HasCompleted locally.
        foreach(AllianceAchievementData achievement in reached)
        {
            GameOperations.RequestAllianceReward(achievement.Id);
        }
    }

    /// <summary>
    /// The vault pays the gem cost the boost shop shows, under the same Captain rank rule as
    /// BeginRaid. A running boost, or one above the castle's level, is not bought.
    /// </summary>
    private void PurchaseSelectedAllianceBoost()
    {
        // HasCaptainRank shows its own alert, so a failed rank check returns without a second
        // message. An id absent from metadata, such as the 0 left when no boosts exist, returns
        // silently.
        if(!HasCaptainRank("buy alliance boosts") || !GameMetadata.AllianceBoosts.ContainsKey(SelectedAllianceBoost))
        {
            return;
        }
        AllianceBoost boost = GameMetadata.AllianceBoosts[SelectedAllianceBoost];
        // Checked in this order: castle level, already running, vault gems. The first failing
        // check alerts and the request is not sent. Example: Cost 200 with 150 gems stored shows
        // the gem alert.
        if(Account.CastleLevel < boost.LevelRequirement)
        {
            iPushAlert.ShowAlert("Requires Castle Level " + boost.LevelRequirement + ".");
        }
        else if(Account.HasActiveAllianceBoost(boost.Id))
        {
            iPushAlert.ShowAlert(string.Format("{0} is already active.", boost.Name));
        }
        else if(Account.Alliance.StoredGems < boost.Cost)
        {
            iPushAlert.ShowAlert(string.Format("Not enough {0} in Vault.", LogCharacters.Gem));
        }
        else
        {
            GameOperations.RequestPurchaseAllianceBoost(boost.Id);
        }
    }
    
    /// <summary>
    /// The vault pays the alliance level's UpgradeCost in gold, under the same Captain rank rule as
    /// BeginRaid. A level without a price is the last.
    /// </summary>
    private void PurchaseAllianceUpgrade()
    {
        if(!HasCaptainRank("upgrade the alliance"))
        {
            return;
        }
        // An UpgradeCost of 0 marks the highest level. It is checked before the gold comparison,
        // which 0 would otherwise always pass.
        if(Account.Alliance.UpgradeCost == 0)
        {
            iPushAlert.ShowAlert("The alliance is at its highest level.");
        }
        else if(Account.Alliance.StoredGold < Account.Alliance.UpgradeCost)
        {
            iPushAlert.ShowAlert(string.Format("Not enough {0} in Vault.", LogCharacters.Gold));
        }
        else
        {
            GameOperations.RequestPurchaseAllianceUpgrade();
        }
    }

    /// <summary>
    /// BeginRaid's rank rule for what the vault pays: false, with its alert, below Captain.
    /// </summary>
    private bool HasCaptainRank(string action)
    {
        // A player missing from Members is refused without an alert.
        if(!Account.Alliance.Members.ContainsKey(Account.AccountID))
        {
            return false;
        }
        if(Account.Alliance.Members[Account.AccountID].Rank < AllianceRanks.Captain)
        {
            iPushAlert.ShowAlert(string.Format("{0} rank is required to {1}.", LogColors.WrapTitle(AllianceRanks.Captain.ToString()), action));
            return false;
        }
        return true;
    }
    
    private void SubmitChatMessage()
    {
        string message = ChatInput.text;
        // Only an empty string is dropped. The text goes through DisplayUtils.CensorMessage before
        // it is sent, and the input is cleared after the submit call.
        if(message.Length == 0)
        {
            return;
        }
        GameOperations.SubmitAllianceChatMessage(DisplayUtils.CensorMessage(message));
        ChatInput.text = string.Empty;
    }

    private void EditAnnouncement()
    {
        ModalEditAllianceAnnouncement.Show();
    }
    
    private void OnAllianceMemberLoggedIn(AllianceMemberData data)
    {
        RebuildAllianceMembers();
    }

    private void OnAllianceMemberLoggedOff(AllianceMemberData data)
    {
        RebuildAllianceMembers();
    }

    private void OnAllianceMemberAdded(AllianceMemberData data)
    {
        RebuildAllianceMembers();
    }

    private void OnAllianceMembershipRequested(AlliancePendingMemberData data)
    {
        RebuildAllianceMembers();
    }

    private void OnAllianceMembershipRequestAccepted(AllianceMembershipAcceptanceModel data)
    {
        RebuildAllianceMembers();
    }

    private void OnAllianceMembershipRequestRejected(int accountId)
    {
        RebuildAllianceMembers();
    }

    private void OnAllianceMemberLeftAlliance(int accountId)
    {
        // When the local player leaves, the screen switches to the main menu instead of redrawing
        // a list they are no longer in.
        if(Account.AccountID == accountId)
        {
            MainMenu.Show();
        }
        else
        {
            RebuildAllianceMembers();
        }
    }

    private void OnAllianceMemberPromoted(int accountId)
    {
        // A rank change can add or remove Leader, so the announcement's edit button is
        // re-evaluated along with the list.
        RebuildAllianceMembers();
        SetAllianceAnnouncement();
    }

    private void OnAllianceMemberDemoted(int accountId)
    {
        RebuildAllianceMembers();
        SetAllianceAnnouncement();
    }

    private void OnAllianceAnnouncementReceived()
    {
        SetAllianceAnnouncement();
    }
    
    private void OnAllianceChatLogModified(ChatMessage message)
    {
        // Rebuilds the whole chat grid from ChatLog rather than appending the one message.
        RebuildChatLog();
    }
    
    private void OnAllianceActivityLogModified(AllianceLog log)
    {
        RebuildActivityLog();
    }
    
    private void OnAllianceRaidLogModified(AllianceLog log)
    {
        RebuildRaidLog();
    }
    
	private void OnAllianceGemStorageModified()
	{
		// Both storage events share UpdateVaultCurrencies, which refreshes only the labels that
		// are visible.
		UpdateVaultCurrencies();
	}

	private void OnAllianceGoldStorageModified()
	{
		UpdateVaultCurrencies();
	}
    
   private void OnAllianceLeaderboardReceived(List<AllianceListData> data)
    {
        // Caches the rows for later openings of the leaderboard tab and replaces any grid already
        // shown.
        cachedLeaderboardData = data;
        LoadingLeaderboardContainer.SetActive(false);
        RebuildLeaderboards();
    }
    
   private void OnAllianceRaidStarted()
   {
       // Raid and encounter changes redraw the battle tab only while it is open, so they don't
       // pull the player away from another tab. SelectRaidMenu picks the screen for the new raid
       // state.
       if(Panel_Base_Battle.activeInHierarchy)
       {
            SelectRaidMenu();
        }
   }
   
   private void OnAllianceRaidCompleted()
   {
       if(Panel_Base_Battle.activeInHierarchy)
       {
            SelectRaidMenu();
        }
   }
   
   private void OnAllianceRaidEncounterStarted()
   {
       if(Panel_Base_Battle.activeInHierarchy)
       {
            SelectRaidMenu();
        }
   }
   
   private void OnAllianceRaidEncounterCompleted()
   {
       if(Panel_Base_Battle.activeInHierarchy)
       {
            SelectRaidMenu();
        }
   }

    private void OnAllianceBoostActivated(int boostId)
    {
        // Rebuilt only while the boost shop is visible; the rebuild resets the shop selection to
        // its default boost.
        if(Panel_Base_Vault_Boosts.activeInHierarchy)
        {
            RebuildAllianceBoosts();
        }
    }

    private void OnAllianceAchievementModified(AllianceAchievementData data)
    {
        // Redrawn only while the achievements list is visible, and the nodes are drawn from
        // metadata.
        if(Panel_Base_Trophy_Achievements.activeInHierarchy)
        {
            RebuildAchievements();
        }
    }

    #endregion

    #region Button Response
    
    public override void ButtonPressed(iButton button)
    {
        // Every press plays MenuClick and is then routed by _TYPE. A _TYPE with no case does
        // nothing further.
        SoundManager.ExecuteSoundEvent("MenuClick");
        switch(button._TYPE)
        {
            case "battle":
                SelectRaidMenu();
                break;
            case "social":
                ShowSocialMenu_ChatLog();
                break;
            case "trophy":
                ShowTrophyMenu_Leaderboard();
                break;
            case "vault":
                ShowVaultMenu_Boosts();
                break;
            case "startBattle":
                StartRaidBattle();
                break;
            case "beginraid":
                BeginRaid();
                break;
            case "beginencounter":
                BeginNextRaidEncounter();
                break;
            case "returntoencounter":
				ShowBattleMenu_CharacterSelection_Main();
                break;
			case "encounterinfo":
				ShowBattleMenu_EncounterDetails_Info();
				break;
            case "selectraid":
                SelectRaidNode(button._ID);
                break;
            case "characterSlot1":
                SoundManager.ExecuteSoundEvent("MenuClick");
                // Slot buttons set the index (0 to 2) that the picker will fill before the picker
                // is rebuilt.
                activeCharacterSelectionSlot=0;
                ShowBattleMenu_CharacterSelection_SelectFighter();
                break;
            case "characterSlot2":
                SoundManager.ExecuteSoundEvent("MenuClick");
                activeCharacterSelectionSlot=1;
                ShowBattleMenu_CharacterSelection_SelectFighter();
                break;
            case "characterSlot3":
                SoundManager.ExecuteSoundEvent("MenuClick");
                activeCharacterSelectionSlot=2;
                ShowBattleMenu_CharacterSelection_SelectFighter();
                break;
            case "removeCharacter1":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                // Clearing a slot redraws the slots, and removing the last fighter greys out the
                // start button through VerifyCharacters.
                SelectedCharacters[0] = null;
                UpdateSlotSelections();
                break;
            case "removeCharacter2":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                SelectedCharacters[1] = null;
                UpdateSlotSelections();
                break;
            case "removeCharacter3":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                SelectedCharacters[2] = null;
                UpdateSlotSelections();
                break;
            case "characterSelectionNode":
                // Grid taps pass trainedOnly true, so a second tap can only place a deployable
                // character; training goes through the selectFighter button.
                CharacterNodeSelected((iSelectableButton)button, true);
                break;
            case "selectFighter":
                if(selectedBattleCharacter_Button != null)
                {
                    // Acts on the highlighted fighter with trainedOnly false: select, finish
                    // training or train.
                    CharacterNodeSelected(selectedBattleCharacter_Button);
                }
                break;
            case "selectedBoost":
                ShowBattleMenu_CharacterSelection_SelectBoost();
                break;
            case "boostNode":
                // Grid taps pass ownedOnly true, so a second tap can only equip an owned boost,
                // never buy one.
                BoostNodeSelected((iSelectableButton)button, true);
                break;
            case "equipBattleBoost":
                if(selectedBattleBoost_Button != null)
                {
                    // Acts on the highlighted boost with ownedOnly false, so it buys one first
                    // when none is owned and then equips it.
                    BoostNodeSelected(selectedBattleBoost_Button);
                }
                break;
            case "cancelSelectFighter":
                ShowBattleMenu_CharacterSelection_Main();
                break;
            case "cancelEquipBattleBoost":
                ShowBattleMenu_CharacterSelection_Main();
                break;
            case "activitylog":
                ShowSocialMenu_ActivityLog();
                break;
            case "chatlog":
                ShowSocialMenu_ChatLog();
                break;
            case "raidlog":
                ShowSocialMenu_RaidLog();
                break;
            case "submitChat":
                SubmitChatMessage();
                break;
            case "editannouncement":
                EditAnnouncement();
                break;   
            case "achievements":
                ShowTrophyMenu_Achievements();
                break;
            case "leaderboards":
                ShowTrophyMenu_Leaderboard();
                break;
            case "collectReward":
                CollectAllianceAchievementReward();
                break;
            case "showupgradeshop":
                ShowVaultMenu_Upgrades();
                break;
            case "showboostshop":
                ShowVaultMenu_Boosts();
                break;
            case "boostShopItem":
                SelectAllianceBoostNode(button._ID);
                break;
            case "purchaseallianceboost":
                PurchaseSelectedAllianceBoost();
                break;
            case "purchaseallianceupgrade":
                PurchaseAllianceUpgrade();
                break;
            case "depositgold":
                ModalAllianceDepositGold.Show();
                break;
            case "depositgems":
                ModalAllianceDepositGems.Show();
                break;
            case "homeButton":
                MainMenu.Show();
                break;
        }
    }
    
    public override void ButtonContextPressed(iButton button)
    {
        // Context presses get the same handling as normal presses.
        ButtonPressed(button);
    }
    
    #endregion
}
