/*
 * Runs a Unity menu where the player picks up to three fighters and one battle boost for the
 * active alliance raid encounter, then sends a start request. Awake reads the active raid and
 * encounter, fills the labels, restores earlier picks from PlayerPrefs and builds one widget per
 * slot. OpenSequence then animates the panel in, and OnDestroy writes the picks back. Tap handlers
 * are gated by isReady, which the open and close coroutines and the start flow switch off and on.
 * A start runs StartBattle, StartBattleConfirmed, StartBattleConfirmed_2, an optional role pick,
 * then ReadyToStartBattle, while raid or encounter completion events close the menu.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AllianceEncounterBattleMenu : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public LocalizedText Stage;
    public LocalizedText EncounterName;
    public LocalizedText EncounterDescription;
    public LocalizedText TimeToComplete;
    public LocalizedText EncounterLevel;
    public LocalizedText Objective;
    public RawImage Banner;
    public Image BattleType;
    public Image StartBattleButtonBG;

    public GameObject FighterSelectionGrid;
    public GameObject FighterSelectionTemplate;

    public GameObject BattleBoostSelection;

    public Slider Progress;

    /// <summary>
    /// Set in Awake and checked by Show and Hide, so a second Show while this menu exists does
    /// nothing.
    /// </summary>
    public static AllianceEncounterBattleMenu ActiveInstance;
    /// <summary>
    /// Every tap handler returns early while this is false. It is false during the open and close
    /// animations, and from a start request until CancelBattle runs.
    /// </summary>
    bool isReady = false;

    /// <summary>
    /// Index of the slot whose character picker is open. OnCharacterTapped sets it and
    /// OnCharacterSelected writes into it.
    /// </summary>
    int activeSlot = 1;
    /// <summary>
    /// Holds exactly three entries after Awake, one per slot, where null means an empty slot. The
    /// index equals the id stored on that slot's widget with SetId.
    /// </summary>
    List<CharacterData> selectedCharacters = new List<CharacterData>();
    /// <summary>
    /// -1 means no boost. Any other value is a boost id, which OnDestroy persists as-is.
    /// </summary>
    int selectedBoost = -1;

    /// <summary>
    /// PlayerPrefs keys. Each slot key holds a character GUID string, or an empty string for an
    /// empty slot.
    /// </summary>
    const string CACHE_LAST_BALL_SLOT_1 = "SCMLCS1";
    const string CACHE_LAST_BALL_SLOT_2 = "SCMLCS2";
    const string CACHE_LAST_BALL_SLOT_3 = "SCMLCS3";
    const string CACHE_LAST_BATTLE_BOOST = "CMLBS";

    /// <summary>
    /// Static so OpenSequence can look up the encounter that Awake displayed.
    /// </summary>
    static int cachedEncounterId = 0;

    /// <summary>
    /// Hides the detail menu first, so the two menus are not shown at the same time.
    /// </summary>
    public static void Show()
    {
        if (ActiveInstance != null)
            return;

        if (AllianceEncounterDetailMenu.ActiveInstance != null)
            AllianceEncounterDetailMenu.Hide();

        Display(nameof(AllianceEncounterBattleMenu), false);
    }

    public static void Hide()
    {
        if (ActiveInstance == null)
            return;

        ActiveInstance.Close();
    }

    /// <summary>
    /// The order matters: Hide closes any earlier instance before this one claims ActiveInstance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Hide();
        ActiveInstance = this;

        // The template stays hidden and serves only as the source for the cloned slot widgets.
        FighterSelectionTemplate.SetActive(false);

        // These handlers are removed again in OnDestroy, so this menu gets no completion events
        // after it is destroyed.
        GameOperations.OnAllianceRaidCompleted += OnAllianceRaidCompleted;
        GameOperations.OnAllianceRaidEncounterCompleted += OnAllianceRaidEncounterCompleted;
        
        // Expects an active raid with an active encounter whose ids exist in the metadata tables.
        var raid = GameMetadata.AllianceRaids[Account.Alliance.ActiveRaid.Id];
        var encounter = GameMetadata.AllianceRaidEncounters[Account.Alliance.ActiveRaid.ActiveEncounter.Id];
        cachedEncounterId = encounter.Id;

        EncounterName.SetText(encounter.NameId);
        EncounterDescription.SetText(encounter.DescriptionId);
        EncounterLevel.SetText(Account.Alliance.ActiveRaid.GetRaidLevel().ToString());
        // Blank placeholder. UpdateEncounterTimer writes the real countdown on each Update.
        TimeToComplete.SetText(" ");

        // Horde and boss encounters show a fixed stage string and icon. Any other type shows a
        // formatted string built from the encounter's progression order, the raid's encounter
        // count and the difficulty name.
        switch (encounter.BattleType)
        {
            case BattleTypes.HORDE:
                Stage.SetText(22);
                BattleType.sprite = SpriteMap.GetSprite("icon_horde_flat");
                break;
            case BattleTypes.BOSS:
                Stage.SetText(21);
                BattleType.sprite = SpriteMap.GetSprite("icon_boss_flat");
                break;
            default:
                Stage.SetText(3407, 0, encounter.ProgressionOrder, raid.Encounters.Count, AllianceRaidData.GetNameForDifficulty(Account.Alliance.ActiveRaid.Difficulty));
                break;
        }

        UpdateEncounterProgress();

        DisplayUtils.SetRegionBanner(encounter.BannerId, Banner);

        // Creates the three slots as empty first, so the restores below can assign indices 0 to 2.
        selectedCharacters.Add(null);
        selectedCharacters.Add(null);
        selectedCharacters.Add(null);

        // A saved slot is restored only when its stored string is non-empty, the account still
        // owns that character and the character is deployable. Otherwise the slot stays null. The
        // stored string must be in GUID format.
        var guid = System.Guid.Empty;
        if (PlayerPrefs.HasKey(CACHE_LAST_BALL_SLOT_1) && PlayerPrefs.GetString(CACHE_LAST_BALL_SLOT_1).Length > 0)
        {
            guid = new System.Guid(PlayerPrefs.GetString(CACHE_LAST_BALL_SLOT_1));
            if (Account.HasCharacter(guid) && Account.GetCharacterByGuid(guid).IsDeployable)
                selectedCharacters[0] = Account.GetCharacterByGuid(guid);
        }
        if (PlayerPrefs.HasKey(CACHE_LAST_BALL_SLOT_2) && PlayerPrefs.GetString(CACHE_LAST_BALL_SLOT_2).Length > 0)
        {
            guid = new System.Guid(PlayerPrefs.GetString(CACHE_LAST_BALL_SLOT_2));
            if (Account.HasCharacter(guid) && Account.GetCharacterByGuid(guid).IsDeployable)
                selectedCharacters[1] = Account.GetCharacterByGuid(guid);
        }
        if (PlayerPrefs.HasKey(CACHE_LAST_BALL_SLOT_3) && PlayerPrefs.GetString(CACHE_LAST_BALL_SLOT_3).Length > 0)
        {
            guid = new System.Guid(PlayerPrefs.GetString(CACHE_LAST_BALL_SLOT_3));
            if (Account.HasCharacter(guid) && Account.GetCharacterByGuid(guid).IsDeployable)
                selectedCharacters[2] = Account.GetCharacterByGuid(guid);
        }
        // The saved boost is kept only if the account holds a positive count of it. Otherwise
        // selectedBoost stays -1.
        if (PlayerPrefs.HasKey(CACHE_LAST_BATTLE_BOOST))
        {
            var boostId = PlayerPrefs.GetInt(CACHE_LAST_BATTLE_BOOST);
            if (Account.BattleBoosts.ContainsKey(boostId) && Account.BattleBoosts[boostId] > 0)
                selectedBoost = boostId;
        }

        // Widgets are created in the order 1, 0, 2. Each is appended under the template's parent,
        // so sibling order follows these calls, while the slot index comes from SetId.
        AddFighterSelection(1);
        AddFighterSelection(0);
        AddFighterSelection(2);

        UpdateBoostSelection();

        // StartCoroutine runs OpenSequence up to its first yield at once, which sets isReady back
        // to false before Awake returns.
        isReady = true;

        DisplayUtils.SetUIObjectOpacity(Background, 0.75f);
        // Parks the content two screen heights above its resting spot, so OpenSequence can slide
        // it down to zero.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// Fades the background over 0.25s, waits 0.2s, slides the content in over 0.3s, then waits
    /// 0.3s before allowing taps. The boss check comes first, so at most one tutorial starts per
    /// opening. isReady turns true once the dialogue is shown, not when it ends.
    /// </summary>
    IEnumerator OpenSequence()
    {
        isReady = false;

        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);

        yield return new WaitForSeconds(0.3f);

        var encounter = GameMetadata.AllianceRaidEncounters[cachedEncounterId];
        if (!Account.ContextualTutorialHasCompleted(ContextualTutorials.FIRST_BOSS_SPAWN) &&
            encounter.BattleType == BattleTypes.BOSS)
        {
            Tutorial_FirstBoss();
        }
        else if (!Account.ContextualTutorialHasCompleted(ContextualTutorials.FIRST_HORDE) &&
            encounter.BattleType == BattleTypes.HORDE)
        {
            Tutorial_FirstHorde();
        }

        isReady = true;
    }

    /// <summary>
    /// Waits one frame, slides the content two screen heights down, starts the background fade 0.2s
    /// later, and closes about 0.3s after that. When showDetail is true, the detail menu for the
    /// active encounter opens just before Close.
    /// </summary>
    IEnumerator CloseSequence(bool showDetail = false)
    {
        isReady = false;

        yield return null;

        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInQuad);

        yield return new WaitForSeconds(0.2f);

        LeanTween.alpha(Background.gameObject, 0, 0.25f);

        yield return new WaitForSeconds(0.3f);

        if (showDetail)
        {
            AllianceEncounterDetailMenu.Show(Account.Alliance.ActiveRaid.ActiveEncounter.Id);
        }

        Close();
    }

    /// <summary>
    /// Closes any character or boost picker this menu opened, then persists the picks. An empty
    /// slot is saved as an empty string, so Awake skips it on the next opening.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (ModalSelectCharacter.ActiveInstance != null)
            ModalSelectCharacter.Hide();

        if (ModalSelectBattleBoost.ActiveInstance != null)
            ModalSelectBattleBoost.Hide();

        GameOperations.OnAllianceRaidCompleted -= OnAllianceRaidCompleted;
        GameOperations.OnAllianceRaidEncounterCompleted -= OnAllianceRaidEncounterCompleted;

        if (selectedCharacters != null && selectedCharacters.Count == 3)
        {
            if (selectedCharacters[0] != null)
                PlayerPrefs.SetString(CACHE_LAST_BALL_SLOT_1, selectedCharacters[0].CharacterGuid.ToString());
            else
                PlayerPrefs.SetString(CACHE_LAST_BALL_SLOT_1, string.Empty);
            if (selectedCharacters[1] != null)
                PlayerPrefs.SetString(CACHE_LAST_BALL_SLOT_2, selectedCharacters[1].CharacterGuid.ToString());
            else
                PlayerPrefs.SetString(CACHE_LAST_BALL_SLOT_2, string.Empty);
            if (selectedCharacters[2] != null)
                PlayerPrefs.SetString(CACHE_LAST_BALL_SLOT_3, selectedCharacters[2].CharacterGuid.ToString());
            else
                PlayerPrefs.SetString(CACHE_LAST_BALL_SLOT_3, string.Empty);
        }

        // Saved even when it is -1, which the next Awake keeps only if the account has a positive
        // count under that key.
        PlayerPrefs.SetInt(CACHE_LAST_BATTLE_BOOST, selectedBoost);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Refreshes the countdown and the progress bar on every Update call.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        UpdateEncounterTimer();
        UpdateEncounterProgress();
    }

    /// <summary>
    /// Remaining time is Duration seconds minus (ServerTime.Now minus StartTime), clamped at zero.
    /// For example, a 3600s encounter started 1000s ago shows 2600s. Convert.ToInt32 rounds to the
    /// nearest whole second.
    /// </summary>
    void UpdateEncounterTimer()
    {
        if (Account.Alliance.ActiveRaid == null) return;
        if (Account.Alliance.ActiveRaid.ActiveEncounter == null) return;

        var encounter = GameMetadata.AllianceRaidEncounters[Account.Alliance.ActiveRaid.ActiveEncounter.Id];
        var encounterData = Account.Alliance.ActiveRaid.ActiveEncounter;

        var startTime = encounterData.StartTime;
        var timeSinceStart = ServerTime.Now - startTime;
        var fullDuration = System.TimeSpan.FromSeconds(encounter.Duration);

        TimeToComplete.SetText(DisplayUtils.ConvertSecondsToLongTimeString(
            System.Math.Max(0, System.Convert.ToInt32((fullDuration - timeSinceStart).TotalSeconds))));
    }

    /// <summary>
    /// Horde progress is kills over horde size, so 30 of 120 gives 0.25. Boss progress is the
    /// fraction of the summed start health already lost. Other types show the prefix text with an
    /// empty bar.
    /// </summary>
    void UpdateEncounterProgress()
    {
        if (Account.Alliance.ActiveRaid == null) return;
        if (Account.Alliance.ActiveRaid.ActiveEncounter == null) return;

        var encounter = GameMetadata.AllianceRaidEncounters[Account.Alliance.ActiveRaid.ActiveEncounter.Id];
        if (encounter.BattleType == BattleTypes.HORDE)
        {
            Objective.SetText("{0}: {1}/{2}", 0,
                Localization.GetString(encounter.ProgressPrefixId),
                Account.Alliance.ActiveRaid.ActiveEncounter.HordeCounter,
                encounter.HordeSize);

            Progress.value = (
                (float)Account.Alliance.ActiveRaid.ActiveEncounter.HordeCounter / (float)encounter.HordeSize);
        }
        else if (encounter.BattleType == BattleTypes.BOSS)
        {
            Objective.SetText("{0}!", 0,
                Localization.GetString(encounter.ProgressPrefixId));

            // Example: units with Health 1000 and 500 and CurrentHealth 600 and 300 give 1 -
            // 900/1500 = 0.4. With no active characters the total stays zero and the bar shows 0.
            float startHealth = 0;
            float currentHealth = 0;
            if (Account.Alliance.ActiveRaid.ActiveEncounter.ActiveCharacters != null &&
                Account.Alliance.ActiveRaid.ActiveEncounter.ActiveCharacters.Count > 0)
            {
                foreach (var ch in Account.Alliance.ActiveRaid.ActiveEncounter.ActiveCharacters)
                {
                    startHealth += ch.Health;
                    currentHealth += ch.CurrentHealth;
                }
            }

            if (startHealth > 0)
                Progress.value = 1.0f - (
                    (float)currentHealth / (float)startHealth);
            else
                Progress.value = 0;
        }
        else
        {
            Objective.SetText("{0}!", 0,
                Localization.GetString(encounter.ProgressPrefixId));

            Progress.value = 0;
        }
    }

    /// <summary>
    /// Redraws only the grid child whose id matches the changed slot. VerifySelections then updates
    /// the start button sprite.
    /// </summary>
    void UpdateCharacterSelections(int slotModified)
    {
        foreach (Transform child in GetImmediateChildren(FighterSelectionGrid, false))
        {
            if (child.gameObject.GetId() == slotModified)
            {
                UpdateFighterSelection(child.gameObject);
            }
        }

        VerifySelections();
    }

    /// <summary>
    /// Searches inactive children too, because the Remove, Image and Text objects may be hidden
    /// from an earlier empty state. An empty slot draws the icon with character 0 and evolution 2.
    /// </summary>
    void UpdateFighterSelection(GameObject obj)
    {
        var data = selectedCharacters[obj.GetId()];

        foreach (var t in obj.GetComponentsInChildren<Transform>(true))
        {
            switch (t.name)
            {
                case "Remove":
                    t.gameObject.SetActive(data != null);
                    break;
                case "Image":
                    t.gameObject.SetActive(data != null);
                    break;
                case "Text":
                    t.gameObject.SetActive(data != null);
                    break;
                case "Icon":
                    DisplayUtils.SetCharacterIcon(data == null ? 0 : data.CharacterId,
                        data == null ? 2 : data.Evolution,
                        t.GetComponent<RawImage>(),
                        false, false);
                    break;
            }
        }

        // The level label is written only for a filled slot and goes to the first LocalizedText
        // found under the widget.
        if (data != null)
            obj.GetComponentInChildren<LocalizedText>().SetText(data.Level.ToString());
    }

    /// <summary>
    /// Clones the hidden template into the template's parent with the same local position and
    /// scale, tags it with the slot index, and draws the slot's current character the same way
    /// UpdateFighterSelection does.
    /// </summary>
    void AddFighterSelection(int slot)
    {
        // Slots outside 0 to 2 are logged and skipped, since selectedCharacters holds only three
        // entries.
        if (slot >= this.selectedCharacters.Count)
        {
            Debug.LogErrorFormat("Attempted to add fighter at invalid slot [{0}]", slot);
            return;
        }

        var selection = GameObject.Instantiate(FighterSelectionTemplate) as GameObject;
        selection.SetActive(true);

        var selectionTransform = selection.transform;
        var templateTransform = FighterSelectionTemplate.transform;
        selectionTransform.SetParent(templateTransform.parent);
        selectionTransform.localPosition = templateTransform.localPosition;
        selectionTransform.localScale = templateTransform.localScale;

        selection.SetId(slot);

        var data = selectedCharacters[slot];

        foreach (var t in selection.GetComponentsInChildren<Transform>())
        {
            switch (t.name)
            {
                case "Remove":
                    t.gameObject.SetActive(data != null);
                    break;
                case "Image":
                    t.gameObject.SetActive(data != null);
                    break;
                case "Text":
                    t.gameObject.SetActive(data != null);
                    break;
                case "Icon":
                    DisplayUtils.SetCharacterIcon(data == null ? 0 : data.CharacterId,
                        data == null ? 2 : data.Evolution,
                        t.GetComponent<RawImage>(),
                        false, false);
                    break;
            }
        }

        if (data != null)
            selection.GetComponentInChildren<LocalizedText>().SetText(data.Level.ToString());
    }

    /// <summary>
    /// The remove button shows only when selectedBoost is a boost id known to the metadata, so -1
    /// hides it. The icon is always set from selectedBoost.
    /// </summary>
    void UpdateBoostSelection()
    {
        foreach (var t in GetImmediateChildren(BattleBoostSelection, true))
        {
            switch (t.name)
            {
                case "RemoveBoost":
                    t.gameObject.SetActive(GameMetadata.BattleBoosts.ContainsKey(selectedBoost));
                    break;
                case "BattleBoost":
                    DisplayUtils.SetBattleBoostIcon(selectedBoost, t.GetComponent<RawImage>(), false, false);
                    break;
            }
        }
    }

    /// <summary>
    /// A team is valid when at least one slot is filled. As a side effect, the start button sprite
    /// is set to show that state, so every call also refreshes the button.
    /// </summary>
    bool VerifySelections()
    {
        bool result = true;

        int empty = 0;
        foreach (var c in selectedCharacters)
        {
            if (c == null)
                empty++;
        }
        if (empty == 3)
            result = false;

        if (result)
        {
            StartBattleButtonBG.sprite = SpriteMap.GetSprite("9slice_button");
        }
        else
        {
            StartBattleButtonBG.sprite = SpriteMap.GetSprite("button_inactive");
        }

        return result;
    }

    /// <summary>
    /// Clearing isReady blocks taps while the confirmation and role modals are up. CancelBattle is
    /// what turns it back on.
    /// </summary>
    void StartBattle()
    {
        if (!VerifySelections())
            return;

        isReady = false;

        StartBattleConfirmed();
    }

    /// <summary>
    /// Re-checks the team. With fewer than three fighters it asks Yes or No: Yes goes on to
    /// StartBattleConfirmed_2, No calls CancelBattle. A full team goes straight on.
    /// </summary>
    void StartBattleConfirmed()
    {
        if (VerifySelections())
        {
            var guids = new List<System.Guid>();
            foreach (var c in selectedCharacters)
            {
                if (c != null)
                    guids.Add(c.CharacterGuid);
            }

            if (guids.Count < 3)
            {
                var moreButtons = new Dictionary<string, System.Action>();
                moreButtons.Add(Localization.GetString(Localization.CommonStrings.Yes), StartBattleConfirmed_2);
                moreButtons.Add(Localization.GetString(Localization.CommonStrings.No), CancelBattle);
                ModalAlert.ShowAlert(
                    Localization.GetString(Localization.CommonStrings.Are_you_sure),
                    Localization.GetString(Localization.CommonStrings.Team_not_full),
                    moreButtons);
            }
            else
            {
                StartBattleConfirmed_2();
            }
        }
        else
        {
            // Shows an alert built from two localized string ids and re-enables taps.
            ModalAlert.ShowAlert(Localization.GetString(112), Localization.GetString(113), (System.Action)null);
            CancelBattle();
        }
    }

    /// <summary>
    /// Only boss encounters ask for a team role. Other types start with TeamRoles.UNKNOWN.
    /// </summary>
    void StartBattleConfirmed_2()
    {
        SoundManager.ExecuteSoundEvent("StartBattle");
        if (Account.Alliance == null)
            return;
        if (Account.Alliance.ActiveRaid == null)
            return;
        if (Account.Alliance.ActiveRaid.ActiveEncounter == null)
            return;

        var encounter = GameMetadata.AllianceRaidEncounters[Account.Alliance.ActiveRaid.ActiveEncounter.Id];
        if (encounter.BattleType == BattleTypes.BOSS)
        {
            ModalSelectBattleRole.Show(OnBattleRoleSelected);
        }
        else
        {
            ReadyToStartBattle(TeamRoles.UNKNOWN);
        }
    }
    
    /// <summary>
    /// The role modal reports UNKNOWN when no role was chosen, and that is treated as a cancel.
    /// </summary>
    void OnBattleRoleSelected(TeamRoles role)
    {
        if (role == TeamRoles.UNKNOWN)
        {
            CancelBattle();
            return;
        }

        ReadyToStartBattle(role);
    }

    /// <summary>
    /// Collects GUIDs in slot order and skips empty slots, so slots [A, empty, B] send [A, B]. The
    /// boost goes through as-is, including -1 for none.
    /// </summary>
    void ReadyToStartBattle(TeamRoles role)
    {
        var guids = new List<System.Guid>();
        foreach (var c in selectedCharacters)
        {
            if (c != null)
                guids.Add(c.CharacterGuid);
        }

        GameOperations.RequestStartAllianceRaidEncounterBattle(guids, this.selectedBoost, role);
    }

    void CancelBattle()
    {
        isReady = true;
    }

    /// <summary>
    /// Returns every account character that is not already in a slot, so the same character cannot
    /// fill two slots through the picker.
    /// </summary>
    List<CharacterData> GetUnselectedCharacters()
    {
        var list = new List<CharacterData>();
        foreach (var c in Account.account.CHaracters)
        {
            if (!selectedCharacters.Contains(c))
                list.Add(c);
        }
        return list;
    }

    /// <summary>
    /// A null pick is ignored and the slot keeps its old character.
    /// </summary>
    void OnCharacterSelected(CharacterData character)
    {
        if (character == null)
            return;

        selectedCharacters[activeSlot] = character;
        UpdateCharacterSelections(activeSlot);
    }

    void OnBattleBoostSelected(int boostId)
    {
        selectedBoost = boostId;
        UpdateBoostSelection();
    }

    /// <summary>
    /// The tapped widget's id says which slot the picker will fill.
    /// </summary>
    public void OnCharacterTapped(GameObject obj)
    {
        if (!isReady)
            return;

        SoundManager.ExecuteSoundEvent("MenuClick");
        activeSlot = obj.GetId();

        ModalSelectCharacter.Show(GetUnselectedCharacters(), OnCharacterSelected);
    }

    /// <summary>
    /// Empties the tapped slot and redraws it, and the start button may turn inactive if no slots
    /// remain filled.
    /// </summary>
    public void OnRemoveCharacterTapped(GameObject obj)
    {
        if (!isReady)
            return;

        SoundManager.ExecuteSoundEvent("RemoveCharacter");

        var id = obj.GetId();

        selectedCharacters[id] = null;
        UpdateCharacterSelections(id);
    }

    public void OnBoostTapped()
    {
        if (!isReady)
            return;

        // Offers every boost key on the account, whatever its count.
        ModalSelectBattleBoost.Show(Account.BattleBoosts.Keys.ToList(), OnBattleBoostSelected, true);
    }

    public void OnRemoveBoostTapped()
    {
        if (!isReady)
            return;

        // -1 stands for no boost.
        OnBattleBoostSelected(-1);
    }

    /// <summary>
    /// Closes this menu and then opens the detail menu for the active encounter.
    /// </summary>
    public void OnEncounterInfoTapped()
    {
        if (!isReady)
            return;

        SoundManager.ExecuteSoundEvent("MenuClick");
        StartCoroutine(CloseSequence(true));
    }

    public void OnStartBattleTapped()
    {
        if (!isReady)
            return;

        StartBattle();
    }

    public void OnCloseTapped()
    {
        if (!isReady)
            return;

        SoundManager.ExecuteSoundEvent("MenuClick");
        StartCoroutine(CloseSequence());
    }

    /// <summary>
    /// A finished raid or encounter closes the menu without opening the detail menu.
    /// </summary>
    void OnAllianceRaidCompleted()
    {
        StartCoroutine(CloseSequence(false));
    }

    void OnAllianceRaidEncounterCompleted()
    {
        StartCoroutine(CloseSequence(false));
    }

    #region TUTORIALS

    /// <summary>
    /// Shows four localized lines for the first boss encounter. The tutorial is marked complete
    /// only in the callback, so it shows again on later openings until that callback runs.
    /// </summary>
    void Tutorial_FirstBoss()
    {
        var dialogue = new CharacterDialogue(
            DialogueCharacters.QuestBot,
            new string[]
            {
                Localization.GetString(40),
                Localization.GetString(41),
                Localization.GetString(42),
                Localization.GetString(43)
            },
            Alignment.RIGHT);

        ModalCharacterDialogue.Show(new CharacterDialogue[] { dialogue }, Tutorial_FirstBoss_2, true);
    }

    void Tutorial_FirstBoss_2()
    {
        Account.ContextualTutorialCompleted(ContextualTutorials.FIRST_BOSS_SPAWN);
    }

    /// <summary>
    /// Same pattern as the boss tutorial, with two lines. It is recorded through
    /// Tutorial_FirstHorde_2 when the dialogue calls back.
    /// </summary>
    void Tutorial_FirstHorde()
    {
        var dialogue = new CharacterDialogue(DialogueCharacters.QuestBot,
            new string[]
            {
                Localization.GetString(44),
                Localization.GetString(45)
            },
            Alignment.RIGHT);

        ModalCharacterDialogue.Show(new CharacterDialogue[] { dialogue }, Tutorial_FirstHorde_2, true);
    }

    void Tutorial_FirstHorde_2()
    {
        Account.ContextualTutorialCompleted(ContextualTutorials.FIRST_HORDE);
    }

    #endregion
}
