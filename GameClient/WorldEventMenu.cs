/*
 * Runs the world event screen. Init loads the event background and banner, restores up to three
 * saved fighter slots and a boost from PlayerPrefs, and opens the battle or startup layout
 * depending on the account's wave state. The Show* methods switch which panels are visible, and
 * the fighter and boost grids are rebuilt from account data each time a selector opens. Grid nodes
 * and buttons all report to ButtonPressed by their _TYPE string. The node handlers use two taps:
 * the first highlights and describes a node, and a second tap on the same node equips, trains,
 * finishes or buys. OnEnterFrame polls the account every frame for timers and wave buttons, and
 * OnClose saves the selections.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class WorldEventMenu : iManager
{

    #region Member Variables

    /// <summary>
    /// Parent for the per-event background prefab; when it is not assigned, Init skips loading a
    /// background.
    /// </summary>
    public Transform EventBGContainer;

    //Menu Variables
    public GameObject WaveBonusBar;

    public UISprite EventBanner;
    public UILabel EventTitle;
    public UILabel EventDescription;
    public UILabel EventTimeRemaining;

    public UILabel BattleWaveInfo;
    public UILabel StartupWaveInfo;
    public UILabel StartupWaveSubInfo;

    public iCharacterNode CharacterSlot1;
    public iCharacterNode CharacterSlot2;
    public iCharacterNode CharacterSlot3;

    public iBattleBoost BattleBoostSlot;

    public nui_AutoSizedGridOrdered CharacterGrid;
    public GameObject CharacterNodeTemplate;

    public UISprite StartBattleButtonBG;

    public nui_AutoSizedGridOrdered BoostGrid;
    public GameObject BoostTemplate;

    public GameObject Details;
    public GameObject DetailsPanel;

    public GameObject SelectFighters;
    public GameObject SelectFightersPanel;

    //Boost Details

    public GameObject SelectBoost;
    public GameObject SelectBoostPanel;

    public UILabel SelectedFighter_Name;
    public UILabel SelectedFighter_Stats;
    public UILabel SelectedFighter_TrainingCost;
    public UILabel SelectedFighter_ButtonText;

    public UILabel SelectedBoost_Name;
    public UILabel SelectedBoost_Description;
    public UILabel SelectedBoost_Cost;
    public UILabel SelectedBoost_ButtonText;
    public UISlicedSprite SelectedBoost_ButtonBG;

    public UILabel FinishWaveCooldownCost;
    public UILabel DetailWaveBonusValue;

    public GameObject RemoveCharacter1;
    public GameObject RemoveCharacter2;
    public GameObject RemoveCharacter3;

    public GameObject FadePanel1;
    public GameObject FadePanel2;

    public GameObject StartupContainer;
    public GameObject BattleContainer;
    public GameObject InfoContainer;

    public GameObject BeginWaveButton;
    public GameObject FinishWaveCooldownButton;

    public GameObject EventEndedButton;

    public GameObject DetailWaveBonus;

    #endregion //Member Variables

    #region Private Variables

    /// <summary>
    /// Index into selectedCharacters (0 to 2) that the next fighter chosen in the selector is
    /// written to; the characterSlot buttons set it before the selector opens.
    /// </summary>
    private int activeSlot = 1;
    /// <summary>
    /// Holds one entry per team slot once Init has added three nulls; a null entry is an empty
    /// slot, and the list is indexed directly by slot number.
    /// </summary>
    private List<CharacterData> selectedCharacters = new List<CharacterData>();
    /// <summary>
    /// Battle boost ID that goes into the battle, or -1 when none is chosen.
    /// </summary>
    private int selectedBoost = -1;

    /// <summary>
    /// Grid node highlighted in the fighter selector; a second tap on the node held here triggers
    /// that fighter's action instead of highlighting it again.
    /// </summary>
    private iSelectableButton selectedCharacter_Button;
    /// <summary>
    /// Highlighted boost node, used for the same two-tap comparison as selectedCharacter_Button.
    /// </summary>
    private iSelectableButton selectedBoost_Button;

    private Transform EventBG;

    /// <summary>
    /// Event ID seen on the previous frame; it stays 0 until the first frame with an event, so the
    /// change check cannot fire on that first frame.
    /// </summary>
    private int lastWorldEventId;

    /// <summary>
    /// Wave state from the previous frame, used to spot the moment a wave stops being InWave.
    /// </summary>
    private WorldEventWaveStates lastWaveState = WorldEventWaveStates.None;

    #endregion //Private Variables

    #region iManager Functions

    /// <summary>
    /// Set by Init; Show treats a non-null value as "menu already open".
    /// </summary>
    public static WorldEventMenu ActiveInstance;

    /// <summary>
    /// Static gate checked at the top of ButtonPressed; StartBattle sets it, while CancelBattle and
    /// Init clear it.
    /// </summary>
    public static bool buttonsDisabled = false;

    /// <summary>
    /// Returns false when the menu is already open.
    /// </summary>
    public static bool Show()
    {
        // Only asks iManager to display the menu when no instance is registered; the new instance
        // registers itself in Init.
        if (ActiveInstance == null)
        {
            iManager.DisplayUI("WorldEventMenu");
            return true;
        }
        return false;
    }

    public static void Hide()
    {
        // Removes the open menu by its manager ID; does nothing when no instance is registered.
        if (ActiveInstance != null)
            iManager.RemoveUI(ActiveInstance._mID);
    }

    public override void Init()
    {

        base.Init();

        ActiveInstance = this;

        // Paired with the unsubscribe in OnClose so a closed menu no longer receives
        // training-completed callbacks.
        CharacterSelectionNode.OnCharacterTrainingCompleted += OnCharacterTrainingCompleted;

        //auto browse event metrics
        iQuickTab.Create("WorldEventMenu");
        PlayerPrefs.SetInt("mm_lbm", 2);

        buttonsDisabled = false;

        // Templates stay hidden; only the clones made in the rebuild methods are activated and
        // shown.
        CharacterNodeTemplate.SetActive(false);
        BoostTemplate.SetActive(false);

        WorldEvent _worldEvent = Account.CurrentWorldEvent;
        WorldEventWaveStates _waveState = Account.account.WorldEventWaveState;

        if (EventBGContainer != null)
        {
            // Destroys the previous background before loading a new one, so repeated Init calls do
            // not stack backgrounds.
            if (EventBG != null)
                Destroy(EventBG.gameObject);

            // The prefab path is built from the current event ID, e.g. event ID 7 loads
            // "UI/EventBGs/E7".
            GameObject NewEventBG = (GameObject)Instantiate(Resources.Load("UI/EventBGs/E" + Account.CurrentWorldEventId));

            EventBG = NewEventBG.transform;
            EventBG.parent = EventBGContainer;
            EventBG.localPosition = Vector3.zero;
            EventBG.localScale = Vector3.one;
            EventBG.localRotation = Quaternion.identity;
        }

        // Atlas and sprite names come from the event's banner IDs, e.g. atlas 3 with banner 12
        // gives "bR3" and "bR3_12".
        DisplayUtils.SetBanner(
            string.Format("bR{0}", _worldEvent.EventBannerAtlasId),
            string.Format("bR{0}_{1}", _worldEvent.EventBannerAtlasId, _worldEvent.EventBannerId),
            EventBanner);

        EventTitle.text = _worldEvent.EventTitle;
        EventDescription.text = _worldEvent.EventDescription;

        // The timer and wave labels start empty; OnEnterFrame fills them on each frame.
        EventTimeRemaining.text = string.Empty;

        BattleWaveInfo.text = string.Empty;
        StartupWaveInfo.text = string.Empty;

        // The wave bonus badge shows only for a bonus above 1x while in a wave or between waves;
        // OnEnterFrame re-applies the same rule every frame.
        DetailWaveBonus.SetActive(Account.account.WorldEventWaveBonus > 1 &&
		  (_waveState == WorldEventWaveStates.InWave ||
			_waveState == WorldEventWaveStates.FinishedWave));

          // Three null placeholders make slot indices 0 to 2 valid before the saved selections are
          // restored into them.
          selectedCharacters.Add(null);
        selectedCharacters.Add(null);
        selectedCharacters.Add(null);

        // A saved fighter is restored only if the account still has it and it is deployable;
        // otherwise the slot stays null. OnClose writes -1 for empty slots, and that value also
        // goes through this HasCharacter check.
        if (PlayerPrefs.HasKey("WEMLCS1"))
        {
            int _id = PlayerPrefs.GetInt("WEMLCS1");

            if (Account.HasCharacter(_id) && Account.Characters[_id].IsDeployable)
                selectedCharacters[0] = Account.Characters[_id];
        }

        if (PlayerPrefs.HasKey("WEMLCS2"))
        {
            int _id = PlayerPrefs.GetInt("WEMLCS2");

            if (Account.HasCharacter(_id) && Account.Characters[_id].IsDeployable)
                selectedCharacters[1] = Account.Characters[_id];
        }

        if (PlayerPrefs.HasKey("WEMLCS3"))
        {
            int _id = PlayerPrefs.GetInt("WEMLCS3");

            if (Account.HasCharacter(_id) && Account.Characters[_id].IsDeployable)
                selectedCharacters[2] = Account.Characters[_id];
        }

        // A saved boost is restored only while the account holds at least one of it; otherwise
        // selectedBoost stays -1.
        if (PlayerPrefs.HasKey("WEMLBS"))
        {
            int _id = PlayerPrefs.GetInt("WEMLBS");

            if (Account.BattleBoosts.ContainsKey(_id) && Account.BattleBoosts[_id] > 0)
                selectedBoost = _id;
        }

        // An active wave opens the battle layout; every other state, including Finished, opens the
        // startup layout.
        if (_waveState == WorldEventWaveStates.InWave)
        {
            ShowBattle();
        }
        else
        {
            ShowStartup();
        }
    }

    public override void OnClose()
    {

        base.OnClose();

        CharacterSelectionNode.OnCharacterTrainingCompleted -= OnCharacterTrainingCompleted;

        // Slot IDs are saved only when the list holds exactly three entries, matching the three
        // keys read back in Init.
        if (selectedCharacters != null && selectedCharacters.Count == 3)
        {
            if (selectedCharacters[0] != null)
            {
                PlayerPrefs.SetInt("WEMLCS1", selectedCharacters[0].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("WEMLCS1", -1);
            }

            if (selectedCharacters[1] != null)
            {
                PlayerPrefs.SetInt("WEMLCS2", selectedCharacters[1].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("WEMLCS2", -1);
            }

            if (selectedCharacters[2] != null)
            {
                PlayerPrefs.SetInt("WEMLCS3", selectedCharacters[2].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("WEMLCS3", -1);
            }
        }

        // The boost is saved even when it is -1, so an emptied boost choice overwrites an older
        // saved one.
        PlayerPrefs.SetInt("WEMLBS", selectedBoost);

        // Flushes the slot and boost keys to storage so Init can read them when the menu is next
        // opened.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Pushes the three slots and the boost into their display nodes and shows a remove button only
    /// for filled slots.
    /// </summary>
    private void UpdateSlotSelections()
    {
        CharacterSlot1.Set(selectedCharacters[0]);
        CharacterSlot2.Set(selectedCharacters[1]);
        CharacterSlot3.Set(selectedCharacters[2]);

        RemoveCharacter1.SetActive(selectedCharacters[0] != null);
        RemoveCharacter2.SetActive(selectedCharacters[1] != null);
        RemoveCharacter3.SetActive(selectedCharacters[2] != null);

        BattleBoostSlot.Set(selectedBoost);

        // Called for its side effect on the start button sprite; the return value is not used
        // here.
        VerifyCharacters();
    }

    private void RebuildCharacterSelections()
    {
        // Destroys the previous clones before building new ones, so reopening the selector does
        // not duplicate entries.
        foreach (var item in CharacterGrid.objects)
        {
            if (item != null)
                Destroy(item.gameObject);
        }

        CharacterSelectionNode _firstNode = null;

        List<Transform> _objects = new List<Transform>();

        foreach (CharacterData _character in Account.GetSortedCharacters())
        {
            if (_character == null)
                continue;

            // Fighters already in a slot are left out of the grid, so one fighter cannot fill two
            // slots through the selector.
            if (selectedCharacters.Contains(_character))
                continue;

            GameObject _nodeObj = Instantiate(CharacterNodeTemplate) as GameObject;
            _nodeObj.SetActive(true);

            // Each clone copies the template's parent, position and scale; the grid lays them out
            // after repositionNow is set.
            _nodeObj.transform.parent = CharacterNodeTemplate.transform.parent;
            _nodeObj.transform.localPosition = CharacterNodeTemplate.transform.localPosition;
            _nodeObj.transform.localScale = CharacterNodeTemplate.transform.localScale;

            _objects.Add(_nodeObj.transform);

            CharacterSelectionNode _node = _nodeObj.GetComponent<CharacterSelectionNode>();
            if (_node != null)
            {
                _node.Set(_character);

                // _TYPE routes taps on this node to the "characterSelectionNode" case in
                // ButtonPressed, and _ID is the key used to look the fighter up in
                // Account.Characters.
                _node._Owner = this;
                _node._ID = _character.CharacterID;
                _node._TYPE = "characterSelectionNode";

                _node.SetSelected(false);

                if (_firstNode == null)
                    _firstNode = _node;
            }
        }

        // The first node is new, so the handler takes its highlight branch and fills the detail
        // labels without assigning a slot.
        if (_firstNode != null)
            CharacterNodeSelected(_firstNode);

        CharacterGrid.objects = _objects.ToArray();
        CharacterGrid.repositionNow = true;
    }

    private void RebuildBoostSelections()
    {
        foreach (var item in BoostGrid.objects)
        {
            if (item != null)
                Destroy(item.gameObject);
        }

        iBattleBoost _firstNode = null;

        List<BattleBoost> _sortedRequirements = new List<BattleBoost>();
        List<BattleBoost> _sortedTrophies = new List<BattleBoost>();

        foreach (BattleBoost _battleBoostData in GameMetadata.BattleBoosts.Values)
        {
            // Boosts tied to a different event are skipped unless the account already has them;
            // boosts with EventId 0 or the current event ID always pass this check.
            if (_battleBoostData.EventId > 0
                && _battleBoostData.EventId != Account.CurrentWorldEventId
                && !Account.HasBattleBoost(_battleBoostData.ID))
            {
                continue;
            }

            // Boosts are split into trophy-gated and other boosts so each group can be sorted by
            // its own requirement.
            if (_battleBoostData.TrophyRequirement > 0)
            {
                _sortedTrophies.Add(_battleBoostData);
            }
            else
            {
                _sortedRequirements.Add(_battleBoostData);
            }
        }

        // Level boosts come first, then trophy boosts, each in ascending order; e.g. levels 5 and
        // 2 with trophies 300 and 100 give the order level 2, level 5, trophy 100, trophy 300.
        _sortedRequirements = _sortedRequirements.OrderBy(o => o.LevelRequirement).ToList();
        _sortedTrophies = _sortedTrophies.OrderBy(o => o.TrophyRequirement).ToList();

        List<BattleBoost> _sorted = new List<BattleBoost>();

        foreach (BattleBoost boost in _sortedRequirements)
        {
            _sorted.Add(boost);
        }
        foreach (BattleBoost boost in _sortedTrophies)
        {
            _sorted.Add(boost);
        }

        List<Transform> _objects = new List<Transform>();

        foreach (BattleBoost _battleBoostData in _sorted)
        {
            if (_battleBoostData == null)
                continue;

            // A boost with a level requirement above 100 is shown only when the account has an
            // entry for it, even if that entry's count is 0.
            if (_battleBoostData.LevelRequirement > 100 &&
                !Account.BattleBoosts.ContainsKey(_battleBoostData.ID))
            {
                continue;
            }

            GameObject _nodeObj = Instantiate(BoostTemplate) as GameObject;
            _nodeObj.SetActive(true);

            _nodeObj.transform.parent = BoostTemplate.transform.parent;
            _nodeObj.transform.localPosition = BoostTemplate.transform.localPosition;
            _nodeObj.transform.localScale = BoostTemplate.transform.localScale;

            _objects.Add(_nodeObj.transform);

            iBattleBoost _node = _nodeObj.GetComponent<iBattleBoost>();
            if (_node != null)
            {
                _node.Set(_battleBoostData.ID);

                _node._Owner = this;
                _node._ID = _battleBoostData.ID;
                _node._TYPE = "boostNode";

                _node.SetSelected(false);

                if (_firstNode == null)
                    _firstNode = _node;
            }
        }

        // Highlights the first boost so the detail labels are filled when the selector opens.
        if (_firstNode != null)
            BoostNodeSelected(_firstNode);

        BoostGrid.objects = _objects.ToArray();
        BoostGrid.repositionNow = true;
    }

    private void ShowFighterSelector()
    {
        // Counts filled slots so they can be subtracted from the account's character total.
        int _usedSlotCount = 0;
        foreach (CharacterData _charData in selectedCharacters)
        {
            if (_charData != null)
                _usedSlotCount++;
        }

        // Compares the account's total character count, not only deployable ones, e.g. 3
        // characters with all 3 slotted gives 0 and shows the alert instead of the selector.
        if (Account.Characters.Count - _usedSlotCount <= 0)
        {
            iPushAlert.ShowAlert("No more deployable units!");
            return;
        }

        // The selector replaces the wave bar and details; the boost selector is hidden so only one
        // selector shows.
        WaveBonusBar.SetActive(false);

        Details.SetActive(false);
        DetailsPanel.SetActive(false);

        SelectFighters.SetActive(true);
        SelectFightersPanel.SetActive(true);

        SelectBoost.SetActive(false);
        SelectBoostPanel.SetActive(false);

        RebuildCharacterSelections();
    }

    private void ShowBoostSelector()
    {
        WaveBonusBar.SetActive(false);

        Details.SetActive(false);
        DetailsPanel.SetActive(false);

        SelectFighters.SetActive(false);
        SelectFightersPanel.SetActive(false);

        SelectBoost.SetActive(true);
        SelectBoostPanel.SetActive(true);

        // Rebuilds on every open so ownership and counts reflect any purchases made since the last
        // time.
        RebuildBoostSelections();
    }

    private void ShowBattle()
    {
        // Calls the account's wave-started dialogue on every call, including the returns from the
        // selectors after a fighter or boost is chosen.
        Account.ShowWorldEventWaveStartedDialogue();

        WaveBonusBar.SetActive(true);
        Details.SetActive(true);
        DetailsPanel.SetActive(true);

        SelectFighters.SetActive(false);
        SelectFightersPanel.SetActive(false);

        SelectBoost.SetActive(false);
        SelectBoostPanel.SetActive(false);

        InfoContainer.SetActive(false);

        BattleContainer.SetActive(true);
        StartupContainer.SetActive(false);

        // Refreshes the slots and the start button sprite whenever this layout is shown.
        UpdateSlotSelections();
    }

    private void ShowStartup()
    {
        WaveBonusBar.SetActive(true);
        Details.SetActive(true);
        // Startup shows the details row but hides its panel, unlike ShowBattle, which shows both.
        DetailsPanel.SetActive(false);

        SelectFighters.SetActive(false);
        SelectFightersPanel.SetActive(false);

        SelectBoost.SetActive(false);
        SelectBoostPanel.SetActive(false);

        InfoContainer.SetActive(false);

        BattleContainer.SetActive(false);
        StartupContainer.SetActive(true);

        WorldEventWaveStates waveState = Account.account.WorldEventWaveState;

        // For the known states at most one of these three buttons is shown; OnEnterFrame sets them
        // again every frame.
        BeginWaveButton.SetActive(waveState == WorldEventWaveStates.AtStart);
        FinishWaveCooldownButton.SetActive(waveState == WorldEventWaveStates.FinishedWave);

        EventEndedButton.SetActive(waveState == WorldEventWaveStates.Finished);
    }

    private void ShowInfo()
    {
        WaveBonusBar.SetActive(true);
        Details.SetActive(true);
        DetailsPanel.SetActive(false);

        SelectFighters.SetActive(false);
        SelectFightersPanel.SetActive(false);

        SelectBoost.SetActive(false);
        SelectBoostPanel.SetActive(false);

        InfoContainer.SetActive(true);

        BattleContainer.SetActive(false);
        StartupContainer.SetActive(false);
    }

    /// <summary>
    /// Returns false only when all three slots are empty, e.g. [null, A, null] passes, and sets the
    /// start button sprite to match.
    /// </summary>
    private bool VerifyCharacters()
    {
        bool _verified = true;

        int _emptySlotCount = 0;

        foreach (CharacterData _character in selectedCharacters)
        {
            if (_character == null)
                _emptySlotCount++;
        }

        if (_emptySlotCount == 3)
            _verified = false;

        if (_verified)
        {
            StartBattleButtonBG.spriteName = "9slice_button";
        }
        else
        {
            StartBattleButtonBG.spriteName = "button_inactive";
        }

        return _verified;
    }

    private void StartBattle()
    {
        // Buttons are locked before any prompt, so taps are ignored while the alert is open or the
        // start request is pending.
        buttonsDisabled = true;

        List<int> characterIds = new List<int>();

        foreach(CharacterData _character in selectedCharacters)
        {
            if(_character != null)
            {
                characterIds.Add(_character.CharacterID);
            }
        }

        if (VerifyCharacters())
        {
            // A team of one or two asks for confirmation first, e.g. one fighter reads "only 1
            // troop" and two read "only 2 troops"; "Yes" starts the battle and "No" unlocks the
            // buttons.
            if (characterIds.Count < 3)
            {
                Dictionary<string, Action> _buttons = new Dictionary<string, Action>();
                _buttons.Add("Yes", StartBattleConfirmed);
                _buttons.Add("No", CancelBattle);

                iAlert.ShowAlert("Launch battle?",
                "You have chosen a team of only " + characterIds.Count +
                " troop" + ((characterIds.Count > 1) ? "s" : string.Empty) +
                " and could be at a disadvantage in battle.\n\nAre you sure you want to continue with this team makeup?",
                _buttons);
            }
            else
            {
                StartBattleConfirmed();
            }
        }
        else
        {
            // An empty team unlocks the buttons again without starting anything.
            CancelBattle();
        }
    }

    private void StartBattleConfirmed()
    {
        // Empty slots are dropped while keeping slot order, e.g. [A, null, C] is sent as [A, C];
        // selectedBoost is passed as is, so -1 when none is chosen.
        List<CharacterData> _characters = new List<CharacterData>();

        foreach (CharacterData _character in selectedCharacters)
        {
            if (_character != null)
            {
                _characters.Add(_character);
            }
        }

        // A refused start unlocks the buttons again, as CancelBattle does.
        if (!Account.StartWorldEventBattle(selectedBoost, _characters))
            CancelBattle();
    }

    /// <summary>
    /// Only clears the lock; the current layout stays as it is.
    /// </summary>
    private void CancelBattle()
    {
        buttonsDisabled = false;
    }

    private void OnGotoBarracks()
    {
        BarracksMenu.Show();
    }

    #endregion //iManager Functions

    #region CharacterHandlers

    /// <summary>
    /// When the fighter that finished training is the highlighted one, the highlight is cleared so
    /// the next call takes the highlight branch and refreshes the labels, e.g. "Finish!" becomes
    /// "Select!".
    /// </summary>
    void OnCharacterTrainingCompleted(CharacterSelectionNode node)
    {
        if (selectedCharacter_Button.gameObject == node.gameObject) {
            selectedCharacter_Button = null;
            CharacterNodeSelected(node);
        }
    }

    #endregion

    #region Node Handlers

    /// <summary>
    /// Calls the main handler with trainedOnly set to false, so a second tap can also start or
    /// finish training; the selectTroop button and the recursive refreshes use this path.
    /// </summary>
    private void CharacterNodeSelected(iSelectableButton node)
    {
        CharacterNodeSelected(node, false);
    }

    /// <summary>
    /// The first tap on a node highlights it and fills the labels; a tap on the node that is
    /// already highlighted acts on that fighter by deploying, finishing or starting training.
    /// </summary>
    private void CharacterNodeSelected(iSelectableButton node, bool trainedOnly)
    {
        if (selectedCharacter_Button == node)
        {
            CharacterData _data = Account.Characters[node._ID];

            // Grid taps pass trainedOnly as true, so tapping a highlighted fighter that is not
            // deployable does nothing there; the selectTroop button must be used to train or
            // finish.
            if (trainedOnly && !_data.IsDeployable) return;

            if (_data.IsDeployable)
            {
                SoundManager.ExecuteSoundEvent("SelectCharacter");
                // Puts the fighter into the slot chosen by the last characterSlot button,
                // replacing any fighter already there.
                selectedCharacters[activeSlot] = _data;
                ShowBattle();
            }
            else if (_data.IsTraining)
            {
                // Clearing the highlight first makes the recursive call below take the highlight
                // branch, which refreshes the labels to the fighter's new state.
                selectedCharacter_Button = null;
                // The finish cost is read before FinishTraining runs, so the analytics event logs
                // the price that was actually charged.
                int _cost = Account.GetCharacterInBarracks(node._ID).FinishTrainingCost;
                if (Account.FinishTraining(node._ID))
                {
                    SoundManager.ExecuteSoundEvent("FinishCharacter");
                    ApmetrixCustom.virtualItem("Finished_Training", 1, _data.GetName(), "WorldEvent", _cost, 0, 0);
                    CharacterNodeSelected(node);
                }
            }
            else
            {
                // Same highlight reset as above, so a successful training start refreshes the
                // node's labels.
                selectedCharacter_Button = null;
                if (Account.TrainFighter(node._ID))
                {
                    SoundManager.ExecuteSoundEvent("TrainCharacter");
                    ApmetrixCustom.logEvent(2, new string[] { "Trained", _data.GetName(), "WorldEvent" });
                    CharacterNodeSelected(node);
                }
            }
        }
        else
        {
            // IDs missing from the game metadata are ignored, leaving the current highlight
            // unchanged.
            if (!GameMetadata.Characters.ContainsKey(node._ID))
                return;

            if (selectedCharacter_Button != null)
                selectedCharacter_Button.SetSelected(false);

            SoundManager.ExecuteSoundEvent("MenuClick");

            node.SetSelected(true);
            selectedCharacter_Button = node;

            CharacterData _data = Account.Characters[node._ID];

            SelectedFighter_Name.text = _data.GetName();
            // Defense and offense are floored to whole numbers for display, e.g. 12.7 is shown as
            // 12.
            SelectedFighter_Stats.text = DisplayUtils.GetStatIcon(StatTypes.Defense) + " " + Mathf.Floor(_data.GetDefense()) + " " +
                                            DisplayUtils.GetStatIcon(StatTypes.Offense) + " " + Mathf.Floor(_data.GetOffense());

            if (_data.IsDeployable)
            {
                SelectedFighter_ButtonText.text = "Select!";
                SelectedFighter_TrainingCost.text = string.Empty;
            }
            else if (_data.CompletionTime == DataUtils.MaxValue)
            {
                SelectedFighter_ButtonText.text = "Train!";
                SelectedFighter_TrainingCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Hard) + _data.TrainingCurrencyCost;
            }
            else
            {
                SelectedFighter_ButtonText.text = "Finish!";
                SelectedFighter_TrainingCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Premium) + _data.FinishTrainingCost;
            }
        }
    }

    /// <summary>
    /// Calls the main handler with ownedOnly set to false, so a second tap may also buy the boost;
    /// the equipBattleBoost button and the post-purchase call use this path.
    /// </summary>
    private void BoostNodeSelected(iSelectableButton node)
    {
        BoostNodeSelected(node, false);
    }

    /// <summary>
    /// Works like the fighter handler: the first tap highlights and describes, and a second tap on
    /// the highlighted boost equips it or tries to buy one.
    /// </summary>
    private void BoostNodeSelected(iSelectableButton node, bool ownedOnly)
    {
        if (selectedBoost_Button == node)
        {
            if (ownedOnly)
            {
                // Grid taps pass ownedOnly as true, so a second tap only equips a boost the
                // account already holds and never buys one.
                if (!Account.BattleBoosts.ContainsKey(node._ID) || Account.BattleBoosts[node._ID] < 1)
                    return;
            }

            //Already owned
            if (Account.BattleBoosts.ContainsKey(node._ID) && Account.BattleBoosts[node._ID] > 0)
            {
                SoundManager.ExecuteSoundEvent("SelectCharacter");
                selectedBoost = node._ID;
                ShowBattle();
            }
            else if (Account.PurchaseBattleBoost(node._ID, 1)) //attempt to purchase item (and select it, if successful)
            {
                SoundManager.ExecuteSoundEvent("FinishCharacter");
                ApmetrixCustom.virtualItem("BattleBoost_Purchased",
                                           1,
                                           GameMetadata.BattleBoosts[node._ID].Name,
                                           "WorldEvent",
                                           GameMetadata.BattleBoosts[node._ID].PurchaseCost,
                                           0, 0);

                BoostNodeSelected(node);
            }
        }
        else
        {
            // Unknown boost IDs are ignored before any highlight changes.
            if (!GameMetadata.BattleBoosts.ContainsKey(node._ID))
                return;

            BattleBoost _data = GameMetadata.BattleBoosts[node._ID];

            if (selectedBoost_Button != null)
                selectedBoost_Button.SetSelected(false);

            SoundManager.ExecuteSoundEvent("MenuClick");

            node.SetSelected(true);
            selectedBoost_Button = node;

            SelectedBoost_Name.text = _data.Name;
            SelectedBoost_Description.text = _data.Description;

            // Owned boosts show no cost; unowned boosts show a cost only when both the trophy and
            // castle level requirements are met.
            if (Account.BattleBoosts.ContainsKey(node._ID) && Account.BattleBoosts[node._ID] > 0)
            {
                SelectedBoost_ButtonText.text = "Equip Now!";
                SelectedBoost_Cost.text = string.Empty;
            }
            else
            {
                SelectedBoost_ButtonText.text = "Equip Now!";

                // The trophy check runs before the level check; failing either sets the inactive
                // sprite and hides the cost.
                if (Account.Trophies < _data.TrophyRequirement)
                {
                    SelectedBoost_ButtonBG.spriteName = "button_inactive";
                    SelectedBoost_Cost.text = string.Empty;
                }
                else if (Account.CastleLevel < _data.LevelRequirement)
                {
                    SelectedBoost_ButtonBG.spriteName = "button_inactive";
                    SelectedBoost_Cost.text = string.Empty;
                }
                else
                {
                    SelectedBoost_ButtonBG.spriteName = "9slice_button";
                    SelectedBoost_Cost.text = DisplayUtils.GetCurrencyIcon(_data.PurchaseCurrencyType) + _data.PurchaseCost;
                }
            }
        }
    }

    #endregion //Node Handlers

    #region iManagerFunctions

    /// <summary>
    /// Runs each frame: it reacts to an event change, refreshes the timers and wave bonus, and sets
    /// the startup labels and buttons for the current wave state.
    /// </summary>
    public override void OnEnterFrame()
    {

        base.OnEnterFrame();

        WorldEvent _worldEvent = Account.CurrentWorldEvent;

        if (_worldEvent == null)
            return;

		// When the event ID changes from one already seen, the menu switches to the battle map and
		// stops updating for this frame.
		if (_worldEvent.EventID != lastWorldEventId && lastWorldEventId > 0)
		{
			BattleMapMenu.Show();
			return;
        }
		
		lastWorldEventId = _worldEvent.EventID;

        if (WorldEvent.CurrentWorldEventActive)
        {
            EventTimeRemaining.text = string.Format("Ends in: {0}",
                DataUtils.TimeSpanToShortString(WorldEvent.CurrentWorldEventTimeRemaining));
        }
        else
        {
            EventTimeRemaining.text = string.Empty;
        }

        WorldEventWaveStates _waveState = Account.account.WorldEventWaveState;

        // When a wave leaves InWave (its time runs out or the state changes elsewhere), the screen
        // switches once to the startup layout.
        if (_waveState != WorldEventWaveStates.InWave && lastWaveState == WorldEventWaveStates.InWave)
            ShowStartup();

        DetailWaveBonusValue.text = string.Format("{0}x", Account.account.WorldEventWaveBonus);
        DetailWaveBonus.SetActive(Account.account.WorldEventWaveBonus > 1 &&
		                          (_waveState == WorldEventWaveStates.InWave ||
		  _waveState == WorldEventWaveStates.FinishedWave));

        // Each known state rewrites the wave labels and the three startup buttons on every frame,
        // so these values change only here and in ShowStartup.
        switch (_waveState)
        {
            case WorldEventWaveStates.InWave:

                BattleWaveInfo.text = string.Format("Wave Time Remaining: {0}",
                    DataUtils.TimeSpanToShortString(Account.account.WorldEventWaveTimeRemaining));

                break;

            case WorldEventWaveStates.FinishedWave:

                StartupWaveInfo.text = string.Format("Next wave in: {0}",
                    DataUtils.TimeSpanToShortString(Account.account.WorldEventWaveDowntimeRemaining));

                if (Account.account.WorldEventWaveBonus > 1)
                {
                    StartupWaveSubInfo.text = string.Format("'Attack Now' to keep your {0}x Knockout Bonus!",
                        Account.account.WorldEventWaveBonus);
                }
                else
                {
                    StartupWaveSubInfo.text = string.Format("'Attack Now' or wait for next wave!",
                        Account.account.WorldEventWaveBonus);
                }

                BeginWaveButton.SetActive(false);
                FinishWaveCooldownButton.SetActive(true);
                EventEndedButton.SetActive(false);

                FinishWaveCooldownCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Premium) + Account.account.ContinueWorldEventWaveCost;

                break;

            case WorldEventWaveStates.AtStart:

                StartupWaveInfo.text = "Defend the Realm!";
                StartupWaveSubInfo.text = "Tap 'Battle' to begin the next wave!";

                BeginWaveButton.SetActive(true);
                FinishWaveCooldownButton.SetActive(false);
                EventEndedButton.SetActive(false);

                break;

            case WorldEventWaveStates.Finished:

                StartupWaveInfo.text = "The event has ended.";
                StartupWaveSubInfo.text = string.Format("The next event will begin in {0}.",
                        DataUtils.TimeSpanToShortString(WorldEvent.CurrentWorldEventDowntimeRemaining));

                BeginWaveButton.SetActive(false);
                FinishWaveCooldownButton.SetActive(false);

                EventEndedButton.SetActive(true);

                break;

            // Any other state, such as None, calls ShowStartup and shows an error line; this
            // repeats on each frame while the state lasts.
            default:

                ShowStartup();

                StartupWaveInfo.text = string.Empty;
                StartupWaveSubInfo.text = "An error occurred.";

                BeginWaveButton.SetActive(false);
                FinishWaveCooldownButton.SetActive(false);

                EventEndedButton.SetActive(false);

                break;
        }

        // The state is read again from the account rather than reusing _waveState, and is stored
        // for the next frame's transition check.
        lastWaveState = Account.account.WorldEventWaveState;
    }

    /// <summary>
    /// Dispatches every tap by the button's _TYPE string; nothing runs while buttonsDisabled is
    /// set.
    /// </summary>
    public override void ButtonPressed(iButton button)
    {
        if (buttonsDisabled)
            return;

        switch (button._TYPE)
        {
            case "characterSlot1":
                SoundManager.ExecuteSoundEvent("MenuClick");
                // The slot buttons are numbered from 1 but map to list index 0, 1 and 2.
                activeSlot = 0;

                ShowFighterSelector();

                break;

            case "characterSlot2":
                SoundManager.ExecuteSoundEvent("MenuClick");
                activeSlot = 1;

                ShowFighterSelector();

                break;

            case "characterSlot3":
                SoundManager.ExecuteSoundEvent("MenuClick");
                activeSlot = 2;

                ShowFighterSelector();

                break;

            case "removeCharacter1":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                // Empties the slot and refreshes the slots, remove buttons and start button
                // sprite.
                selectedCharacters[0] = null;
                UpdateSlotSelections();

                break;

            case "removeCharacter2":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                selectedCharacters[1] = null;
                UpdateSlotSelections();

                break;

            case "removeCharacter3":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                selectedCharacters[2] = null;
                UpdateSlotSelections();

                break;

            // Taps on grid nodes go through the restricted path, which only deploys deployable
            // fighters and only equips owned boosts.
            case "characterSelectionNode":
                iSelectableButton characterNode = (iSelectableButton)button;
                CharacterNodeSelected(characterNode, true);
                break;

            case "boostNode":
                iSelectableButton boostNode = (iSelectableButton)button;
                BoostNodeSelected(boostNode, true);
                break;

            // The detail-panel buttons act on the highlighted node through the unrestricted
            // overloads, which allows buying, training or finishing.
            case "equipBattleBoost":
            if (selectedBoost_Button != null)
            {
                BoostNodeSelected(selectedBoost_Button);
            }
                break;

            case "selectTroop":
            if (selectedCharacter_Button != null)
            {
                CharacterNodeSelected(selectedCharacter_Button);
            }
                break;

            case "selectedBoost":
            ShowBoostSelector();
                break;

            case "startBattle":
                StartBattle();
                break;

            case "battleMap":
                SoundManager.ExecuteSoundEvent("MenuClick");
                BattleMapMenu.Show();
                break;

            case "shopMenu":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShopMenu.Show();
                break;

            // Returns from a selector or the info view to the layout that fits the current wave
            // state.
            case "backButton":
                SoundManager.ExecuteSoundEvent("MenuClick");

                if (Account.account.WorldEventWaveState == WorldEventWaveStates.InWave)
                {
                    ShowBattle();
                }
                else
                {
                    ShowStartup();
                }

                break;

            case "eventShop":
                SoundManager.ExecuteSoundEvent("MenuClick");
                WorldEventShop.Show();
                break;

            case "eventInfo":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowInfo();
                break;

            // The battle layout opens only when the account reports that the wave started.
            case "beginWave":

                if (Account.StartWorldEventWave()) {
                    SoundManager.ExecuteSoundEvent("FinishCharacter");
                    ShowBattle();
                }

                break;

            // Skipping the cooldown switches to battle only when ContinueWorldEventWave returns
            // true; FinishWaveCooldownCost shows the premium price for it.
            case "finishCooldown":

                if (Account.ContinueWorldEventWave())
                {
                    SoundManager.ExecuteSoundEvent("FinishCharacter");
                    ShowBattle();
                }

                break;

            case "closeButton":
                SoundManager.ExecuteSoundEvent("MenuClick");
                MainMenu.Show();
                break;
        }
    }

    /// <summary>
    /// A context press is handled exactly like a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }

    #endregion //iManagerFunctions
}
