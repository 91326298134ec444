/*
 * Runs the arena team-setup screen. The player fills three fighter slots and an optional battle
 * boost, then asks GameOperations to queue the team for a match. Init restores the last team and
 * boost from PlayerPrefs, and OnClose writes them back, so those keys carry the choice from one
 * opening to the next. The screen switches between a details view and two picker grids, which are
 * rebuilt from account data each time they open. Grid nodes report clicks back through
 * ButtonPressed using the _TYPE strings assigned here. Picking takes two clicks: the first
 * highlights a node and fills the detail labels, and the second (or the confirm button) selects,
 * trains, finishes or buys.
 */
using System.Collections.Generic;
using System.Linq;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class MultiplayerMenu : iManager
{
    /// <summary>
    /// Set in Init. Show and Hide use it to tell whether the menu is open and which UI id to
    /// remove.
    /// </summary>
    public static MultiplayerMenu ActiveInstance;

    public UISprite NewTournamentBanner;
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
    public GameObject RemoveCharacter1;
    public GameObject RemoveCharacter2;
    public GameObject RemoveCharacter3;
    public GameObject FadePanel1;
    public GameObject FadePanel2;

    /// <summary>
    /// The node currently highlighted in the fighter grid. A click on the same node a second time
    /// acts on it instead of just previewing it.
    /// </summary>
    private iSelectableButton selectedCharacter_Button;
    private iSelectableButton selectedBoost_Button;

    /// <summary>
    /// Zero-based slot index (0 to 2) that the fighter picker fills. The slot buttons set it before
    /// opening the picker.
    /// </summary>
    private int activeSlot = 1;
    private int selectedDifficulty = 1;

    /// <summary>
    /// Always three entries after Init, one per slot, with null meaning an empty slot. Index access
    /// elsewhere relies on this fixed length.
    /// </summary>
    private List<CharacterData> selectedCharacters = new List<CharacterData>();
    /// <summary>
    /// Battle boost id to take into battle, or -1 for none. It is saved as-is under MMLBS and
    /// passed to the enqueue request.
    /// </summary>
    private int selectedBoost = -1;

    /// <summary>
    /// Static, so it outlives the instance. While true, ButtonPressed ignores every button.
    /// StartBattle sets it, CancelBattle and Init clear it.
    /// </summary>
    public static bool buttonsDisabled = false;

    /// <summary>
    /// Returns false when the menu is already open.
    /// </summary>
    public static bool Show()
    {
        // Only one instance may be open at a time, because a second DisplayUI would overwrite
        // ActiveInstance.
        if (MultiplayerMenu.ActiveInstance != null) return false;

        iManager.DisplayUI("MultiplayerMenu");
        return true;
    }

    public static void Hide()
    {
        if (MultiplayerMenu.ActiveInstance == null) return;

        iManager.RemoveUI(MultiplayerMenu.ActiveInstance._mID);
    }

    public override void Init ()
    {
        base.Init();

        ActiveInstance = this;
        // Unsubscribed in OnClose. Without that, the static event would keep calling into a closed
        // menu.
        CharacterSelectionNode.OnCharacterTrainingCompleted += OnCharacterTrainingCompleted;

        iQuickTab.Create("MultiplayerMenu");

        PlayerPrefs.SetInt("mm_lbm", 1);

        buttonsDisabled = false;

        CharacterNodeTemplate.SetActive(false);
        BoostTemplate.SetActive(false);

        // Seeds the three slot entries so that index 0 to 2 assignments below and in
        // CharacterNodeSelected are valid.
        selectedCharacters.Add(null);
        selectedCharacters.Add(null);
        selectedCharacters.Add(null);

        // Default the profile item to "0" on first visit, so the new-tournament banner shows until
        // some other code changes the value.
        if (!Account.HasProfileItem("ETB_New"))
        {
            Account.AddOrUpdateProfileItem("ETB_New", "0");
        }

        NewTournamentBanner.enabled = Account.GetProfileItem("ETB_New") == "0";

        // A saved slot is restored only if the id still belongs to the account and that character
        // is deployable. Otherwise the slot stays empty. OnClose stores -1 for an empty slot.
        if (PlayerPrefs.HasKey("MMLCS1"))
        {
            var id = PlayerPrefs.GetInt("MMLCS1");
            if (Account.HasCharacter(id) && Account.Characters[id].IsDeployable)
            {
                selectedCharacters[0] = Account.Characters[id];
            }
        }

        if (PlayerPrefs.HasKey("MMLCS2"))
        {
            var id = PlayerPrefs.GetInt("MMLCS2");
            if (Account.HasCharacter(id) && Account.Characters[id].IsDeployable)
            {
                selectedCharacters[1] = Account.Characters[id];
            }
        }

        if (PlayerPrefs.HasKey("MMLCS3"))
        {
            var id = PlayerPrefs.GetInt("MMLCS3");
            if (Account.HasCharacter(id) && Account.Characters[id].IsDeployable)
            {
                selectedCharacters[2] = Account.Characters[id];
            }
        }

        // The saved boost is restored only while the account still holds at least one of it. A
        // boost used up since the last visit leaves the selection at -1.
        if (PlayerPrefs.HasKey("MMLBS"))
        {
            var boostId = PlayerPrefs.GetInt("MMLBS");

            if (Account.BattleBoosts.ContainsKey(boostId) && Account.BattleBoosts[boostId] > 0)
            {
                selectedBoost = boostId;
            }
        }

        TutorialManager.Instance.ArenaMenu();

        // Opens on the details view, which also pushes the restored slots into the widgets and
        // sets the start button's look.
        ShowDetails();
    }

    public override void OnClose()
    {
        base.OnClose();

        CharacterSelectionNode.OnCharacterTrainingCompleted -= OnCharacterTrainingCompleted;

        // The Count check guards against the list not having been seeded. Each slot is saved as a
        // character id, or -1 when empty.
        if(selectedCharacters != null && selectedCharacters.Count == 3)
        {
            if(selectedCharacters[0] != null)
            {
                PlayerPrefs.SetInt("MMLCS1", selectedCharacters[0].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("MMLCS1", -1);
            }

            if (selectedCharacters[1] != null)
            {
                PlayerPrefs.SetInt("MMLCS2", selectedCharacters[1].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("MMLCS2", -1);
            }

            if (selectedCharacters[2] != null)
            {
                PlayerPrefs.SetInt("MMLCS3", selectedCharacters[2].CharacterID);
            }
            else
            {
                PlayerPrefs.SetInt("MMLCS3", -1);
            }
        }

        PlayerPrefs.SetInt("MMLBS", selectedBoost);
        // Flushes to disk so the team survives the app being closed before PlayerPrefs would
        // otherwise save.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Pushes the three slots and the boost into their widgets. Remove buttons show only for filled
    /// slots. It ends with VerifyCharacters so the start button's sprite matches the current team.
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

        VerifyCharacters();
    }

    /// <summary>
    /// Rebuilds the fighter grid from Account.GetSortedCharacters, leaving out anyone already
    /// placed in a slot. Each node is a clone of the hidden template, placed at the template's
    /// parent, position and scale, and the grid then repositions it.
    /// </summary>
    private void RebuildCharacterSelections()
    {
        // Start off by destroying all the existing items
        foreach(var go in CharacterGrid.objects)
        {
            if(go != null)
                Destroy(go.gameObject);
        }

        // Rebuild...
        CharacterSelectionNode firstNode = null;
        var outArray = new List<Transform>();

        foreach(var character in Account.GetSortedCharacters())
        {
            if (character == null)
                continue;

            // Skip any characters who are already part of the team selection here.
            if (selectedCharacters.Contains(character)) continue;

            // Else, build the node...
            GameObject go = Instantiate(this.CharacterNodeTemplate) as GameObject;
            go.SetActive(true);
            go.transform.parent = this.CharacterNodeTemplate.transform.parent;
            go.transform.localPosition = this.CharacterNodeTemplate.transform.localPosition;
            go.transform.localScale = this.CharacterNodeTemplate.transform.localScale;
            outArray.Add(go.transform);

            CharacterSelectionNode csn = go.GetComponent<CharacterSelectionNode>();

            if (csn != null)
            {
                csn.Set(character);

                csn._Owner = this;
                csn._ID = character.CharacterID;
                // ButtonPressed routes clicks on these nodes by this string, so it must match the
                // case label there.
                csn._TYPE = "characterSelectionNode";
                csn.SetSelected(false);

                if(firstNode == null)
                    firstNode = csn;
            }
        }

        // The first node is a new object, so it never equals the stored highlighted button. The
        // call therefore only previews it in the detail labels and does not place it.
        if(firstNode != null)
            CharacterNodeSelected(firstNode);

        this.CharacterGrid.objects = outArray.ToArray();
        this.CharacterGrid.repositionNow = true;
    }

    /// <summary>
    /// Rebuilds the boost grid. It drops event boosts the player can't use now, orders what is
    /// left, hides some high-level boosts, then clones a template node per boost the same way as
    /// the fighter grid.
    /// </summary>
    private void RebuildBoostSelections()
    {
        // Start off by destroying all the existing items
        foreach (var go in BoostGrid.objects)
        {
            if (go != null)
                Destroy(go.gameObject);
        }

        // Rebuild...
        iBattleBoost firstNode = null;

        // Split up the boosts into Level boosts and trophy boosts.  We'll build the level boosts first each time.
        List<BattleBoost> levelBoosts = new List<BattleBoost>();
        List<BattleBoost> trophyBoosts = new List<BattleBoost>();

        foreach (var boost in GameMetadata.BattleBoosts.Values)
        {
            // If this boost is part of an event and we are not currently in that event, and we don't own it...
            if (boost.EventId > 0 && boost.EventId != Account.CurrentWorldEventId && !Account.HasBattleBoost(boost.ID))
                continue;

            // If this boost has a trophy requirement...
            if (boost.TrophyRequirement > 0)
                trophyBoosts.Add(boost);
            else // If this boost is a level-only...
                levelBoosts.Add(boost);
        }

        // Sort the lists...
        levelBoosts = levelBoosts.OrderBy(o => o.LevelRequirement).ToList();
        trophyBoosts = trophyBoosts.OrderBy(o => o.TrophyRequirement).ToList();

        // Combine into a master list...
        List<BattleBoost> allBoosts = new List<BattleBoost>();

        foreach (var boost in levelBoosts)
            allBoosts.Add(boost);

        foreach (var boost in trophyBoosts)
            allBoosts.Add(boost);

        // Now, time to build the nodes...
        var outArray = new List<Transform>();

        foreach (var boost in allBoosts)
        {
            if (boost == null)
                continue;

            // Hide specific boosts
            if (boost.LevelRequirement > 100 && !Account.BattleBoosts.ContainsKey(boost.ID))
                continue;

            // Else, build the node...
            GameObject go = Instantiate(this.BoostTemplate) as GameObject;
            go.SetActive(true);
            go.transform.parent = this.BoostTemplate.transform.parent;
            go.transform.localPosition = this.BoostTemplate.transform.localPosition;
            go.transform.localScale = this.BoostTemplate.transform.localScale;
            outArray.Add(go.transform);

            iBattleBoost bbn = go.GetComponent<iBattleBoost>();

            if (bbn != null)
            {
                bbn.Set(boost.ID);

                bbn._Owner = this;
                bbn._ID = boost.ID;
                // Must match the "boostNode" case in ButtonPressed.
                bbn._TYPE = "boostNode";
                bbn.SetSelected(false);

                if (firstNode == null)
                    firstNode = bbn;
            }
        }

        // As with fighters, this only previews the first boost, because the new node is never the
        // stored highlighted button.
        if (firstNode != null)
            BoostNodeSelected(firstNode);

        this.BoostGrid.objects = outArray.ToArray();
        this.BoostGrid.repositionNow = true;
    }

    /// <summary>
    /// Opens the fighter picker unless every character is already in a slot. The test compares the
    /// account's total character count with the filled slots. For example, 3 characters with 2
    /// slots filled gives 1, so the picker opens. With 3 slots filled it gives 0, so the alert
    /// shows and the view stays put.
    /// </summary>
    private void ShowFighterSelector()
    {
        int count = 0;
        foreach(var cd in selectedCharacters)
        {
            if (cd != null) count++;
        }

        if(Account.Characters.Count - count <= 0)
        {
            iPushAlert.ShowAlert("No more deployable units!");
            return;
        }

        Details.SetActive(false);
        DetailsPanel.SetActive(false);
        SelectFighters.SetActive(true);
        SelectFightersPanel.SetActive(true);
        SelectBoost.SetActive(false);
        SelectBoostPanel.SetActive(false);

        RebuildCharacterSelections();
    }

    /// <summary>
    /// Hides the details and fighter panels, shows the boost panel, and rebuilds its grid.
    /// </summary>
    private void ShowBoostSelector()
    {
        Details.SetActive(false);
        DetailsPanel.SetActive(false);
        SelectFighters.SetActive(false);
        SelectFightersPanel.SetActive(false);
        SelectBoost.SetActive(true);
        SelectBoostPanel.SetActive(true);

        RebuildBoostSelections();
    }

    /// <summary>
    /// Returns to the details view and refreshes the slot widgets. Both pickers call this after a
    /// selection is made.
    /// </summary>
    private void ShowDetails()
    {
        Details.SetActive(true);
        DetailsPanel.SetActive(true);
        SelectFighters.SetActive(false);
        SelectFightersPanel.SetActive(false);
        SelectBoost.SetActive(false);
        SelectBoostPanel.SetActive(false);

        UpdateSlotSelections();
    }

    /// <summary>
    /// Returns false only when all three slots are empty, and sets the start button sprite to
    /// inactive in that case. One or more filled slots returns true with the normal sprite.
    /// </summary>
    private bool VerifyCharacters()
    {
        bool showAlert = true;

        int count = 0;

        foreach(var cd in selectedCharacters)
        {
            if (cd == null) count++;
        }

        if(count == 3)
            showAlert = false;

        if (showAlert)
        {
            StartBattleButtonBG.spriteName = "9slice_button";
        }
        else
        {
            StartBattleButtonBG.spriteName = "button_inactive";
        }

        return showAlert;
    }

    private void StartBattle()
    {
        // Input is blocked before the confirmation alert opens, so nothing else can be pressed
        // while the choice is pending. The No answer and the empty-team path re-enable it through
        // CancelBattle.
        buttonsDisabled = true;

        List<int> teamMemberIDs = new List<int>();

        foreach(var cd in selectedCharacters)
        {
            if(cd != null)
                teamMemberIDs.Add(cd.CharacterID);
        }

        if(VerifyCharacters())
        {
            // A partial team needs a Yes/No confirmation. The message pluralises on count, so 1
            // gives "troop" and 2 gives "troops". A full team of three launches at once.
            if(teamMemberIDs.Count < 3)
            {
                // Show an alert...
                Dictionary<string, System.Action> buttonMaps = new Dictionary<string, System.Action>();
                buttonMaps.Add("Yes", StartBattleConfirmed);
                buttonMaps.Add("No", CancelBattle);

                iAlert.ShowAlert("Launch battle?",
                    "You have chosen a team of only " + teamMemberIDs.Count + " troop" + (teamMemberIDs.Count > 1 ? "s" : string.Empty) +" and could be at a disadvantage in battle.\n\nAre you sure you want to continue with this team makeup?",
                    buttonMaps);
            }
            else
            {
                StartBattleConfirmed();
            }
        }
        else
        {
            CancelBattle();
        }
    }

    /// <summary>
    /// Builds the id list again from the slots in slot order, skipping empty ones, so it reflects
    /// the team at the moment of confirming. On this path nothing in this class clears
    /// buttonsDisabled; Init resets it the next time the menu opens.
    /// </summary>
    private void StartBattleConfirmed()
    {
        List<int> teamMemberIDs = new List<int>();

        foreach (var cd in selectedCharacters)
        {
            if (cd != null)
                teamMemberIDs.Add(cd.CharacterID);
        }

        // selectedBoost goes through unchanged, so -1 is sent when no boost is chosen.
        GameOperations.RequestEnqueueForMatch(teamMemberIDs, selectedBoost);

        MultiplayerQueue.Show(TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleTypes.Internal_ArenaRandom_3v3, "Searching for opponent");
    }

    private void CancelBattle()
    {
        buttonsDisabled = false;
    }

    private void OnGotoBarracks()
    {
        BarracksMenu.Show();
    }

    /// <summary>
    /// Fires from the static training event. If the finished node is the highlighted one, the
    /// highlight is cleared first so the call below takes the preview branch. That refreshes the
    /// labels (for example to "Select!") without putting the fighter into a slot.
    /// </summary>
    private void OnCharacterTrainingCompleted(CharacterSelectionNode node)
    {
        if(this.selectedCharacter_Button != null && this.selectedCharacter_Button.gameObject == node.gameObject)
        {
            this.selectedCharacter_Button = null;
            this.CharacterNodeSelected(node);
        }
    }

    /// <summary>
    /// Used by the selectTroop button, the first-node preview and the recursive refreshes. With
    /// trainedOnly false, a second click can also start or finish training.
    /// </summary>
    private void CharacterNodeSelected(iSelectableButton node)
    {
        this.CharacterNodeSelected(node, false);
    }

    /// <summary>
    /// A click on a node other than the highlighted one previews it. A click on the highlighted
    /// node acts on it according to the character's state: a deployable fighter goes into
    /// activeSlot, a training one gets its training finished, and an idle one starts training. Grid
    /// clicks pass trainedOnly true, so they can only place deployable fighters.
    /// </summary>
    private void CharacterNodeSelected(iSelectableButton node, bool trainedOnly)
    {
        if (this.selectedCharacter_Button == node)
        {
            CharacterData selectedCharacter = Account.Characters[node._ID];
            
            if (trainedOnly && !selectedCharacter.IsDeployable)
                return;
            
            // Else if character is already trained...
            if (selectedCharacter.IsDeployable)
            {
                SoundManager.ExecuteSoundEvent("SelectCharacter");

                selectedCharacters[activeSlot] = selectedCharacter;

                ShowDetails();
            }
            // Else if character is training...
            else if(selectedCharacter.IsTraining)
            {
                // The highlight is cleared before the call so the recursive call below sees a
                // different node and re-previews it, now showing "Select!", instead of acting
                // again.
                selectedCharacter_Button = null;

                // The finish cost is read before FinishTraining so the analytics event records the
                // price shown at the time of the purchase.
                int cost = Account.GetCharacterInBarracks(node._ID).FinishTrainingCost;
                if(Account.FinishTraining(node._ID))
                {
                    SoundManager.ExecuteSoundEvent("FinishCharacter");

                    ApmetrixCustom.virtualItem("Finished_Training", 1, selectedCharacter.GetName(), "Arena", cost, 0, 0);

                    CharacterNodeSelected(node);
                }
            }
            // Else fighter is not training - start training...
            else
            {
                // Cleared for the same reason as above: the follow-up call re-previews the node,
                // which now shows "Finish!" with its gem cost.
                selectedCharacter_Button = null;

                if (Account.TrainFighter(node._ID))
                {
                    SoundManager.ExecuteSoundEvent("TrainCharacter");

                    ApmetrixCustom.logEvent(ApmetrixEventType.Trained, new string[] { "Trained", selectedCharacter.GetName(), "Arena" });

                    CharacterNodeSelected(node);
                }
            }
        }
        else
        {
            // Nodes whose id is missing from GameMetadata are ignored. The labels below read the
            // character from Account.Characters.
            if (!GameMetadata.Characters.ContainsKey(node._ID))
                return;

            if (this.selectedCharacter_Button != null)
                this.selectedCharacter_Button.SetSelected(false);

            SoundManager.ExecuteSoundEvent("MenuClick");

            node.SetSelected(true);
            this.selectedCharacter_Button = node;

            CharacterData selectedCharacter = Account.Characters[node._ID];

            SelectedFighter_Name.text = selectedCharacter.GetName();

            // Defense and offense are floored for display, so 12.7 shows as 12.
            SelectedFighter_Stats.text = DisplayUtils.GetStatIcon(StatTypes.Defense) + " " + Mathf.Floor(selectedCharacter.GetDefense()) + " "
                + DisplayUtils.GetStatIcon(StatTypes.Offense) + " " + Mathf.Floor(selectedCharacter.GetOffense());
            
            if(selectedCharacter.IsDeployable)
            {
                SelectedFighter_ButtonText.text = "Select!";
                SelectedFighter_TrainingCost.text = string.Empty;
            }
            else if(selectedCharacter.CompletionTime == DataUtils.MaxValue)
            {
                SelectedFighter_ButtonText.text = "Train!";
                SelectedFighter_TrainingCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold) + selectedCharacter.TrainingCurrencyCost;
            }
            else
            {
                SelectedFighter_ButtonText.text = "Finish!";
                SelectedFighter_TrainingCost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + selectedCharacter.FinishTrainingCost;
            }
        }
    }

    private void BoostNodeSelected(iSelectableButton node)
    {
        this.BoostNodeSelected(node, false);
    }

    /// <summary>
    /// Same two-click scheme as fighters. A second click on the highlighted boost equips it when
    /// owned, and otherwise tries to buy one. Grid clicks pass ownedOnly true, so buying is only
    /// possible through the equipBattleBoost button.
    /// </summary>
    private void BoostNodeSelected(iSelectableButton node, bool ownedOnly)
    {
        if (this.selectedBoost_Button == node)
        {
            // If we are only looking at owned boosts, abort this event...
            if(ownedOnly)
            {
                // An entry with a count below 1 counts as not owned, the same as having no entry.
                if (!Account.BattleBoosts.ContainsKey(node._ID) || Account.BattleBoosts[node._ID] < 1)
                    return;
            }

            // If we already own this boost, select it...
            if(Account.BattleBoosts.ContainsKey(node._ID) && Account.BattleBoosts[node._ID] > 0)
            {
                SoundManager.ExecuteSoundEvent("SelectCharacter");
                this.selectedBoost = node._ID;
                ShowDetails();
            }
            else // Else, see if we can purchase this item...
            {
                if(Account.PurchaseBattleBoost(node._ID, 1))
                {
                    SoundManager.ExecuteSoundEvent("FinishCharacter");

                    ApmetrixCustom.virtualItem("BattleBoost_Purchased", 1, GameMetadata.BattleBoosts[node._ID].Name, "Arena",
                        GameMetadata.BattleBoosts[node._ID].PurchaseCost, 0, 0);

                    // The highlight is left in place here, unlike the fighter path, so this call
                    // re-enters the same-node branch. The new purchase makes the boost owned, so
                    // it is equipped right away and the view returns to details.
                    BoostNodeSelected(node);
                }
            }
        }
        else
        {
            if (!GameMetadata.BattleBoosts.ContainsKey(node._ID))
                return;
            
            // This local BattleBoost hides the selectedBoost id field for the rest of this branch.
            // The field is only assigned in the owned branch above.
            BattleBoost selectedBoost = GameMetadata.BattleBoosts[node._ID];

            if (this.selectedBoost_Button != null)
                this.selectedBoost_Button.SetSelected(false);

            SoundManager.ExecuteSoundEvent("MenuClick");

            node.SetSelected(true);
            this.selectedBoost_Button = node;

            SelectedBoost_Name.text = selectedBoost.Name;
            SelectedBoost_Description.text = selectedBoost.Description;

            // If we already own this boost...
            if (Account.BattleBoosts.ContainsKey(node._ID) && Account.BattleBoosts[node._ID] > 0)
            {
                SelectedBoost_ButtonText.text = "Equip Now!";
                SelectedBoost_Cost.text = string.Empty;
            }
            else
            {
                SelectedBoost_ButtonText.text = "Equip Now!";

                // An unowned boost shows an inactive button and no price while the trophy
                // requirement, then the castle level requirement, is unmet. Once both are met, the
                // price appears with its currency icon.
                if (Account.Trophies < selectedBoost.TrophyRequirement)
                {
                    SelectedBoost_ButtonBG.spriteName = "button_inactive";
                    SelectedBoost_Cost.text = string.Empty;
                }
                else if (Account.CastleLevel < selectedBoost.LevelRequirement)
                {
                    SelectedBoost_ButtonBG.spriteName = "button_inactive";
                    SelectedBoost_Cost.text = string.Empty;
                }
                else
                {
                    SelectedBoost_ButtonBG.spriteName = "9slice_button";
                    SelectedBoost_Cost.text = DisplayUtils.GetCurrencyIcon(selectedBoost.PurchaseCurrencyType) + selectedBoost.PurchaseCost;
                }
            }
        }
    }

    /// <summary>
    /// Routes every button on the screen by its _TYPE string. Nothing runs while buttonsDisabled is
    /// set.
    /// </summary>
    public override void ButtonPressed (iButton button)
    {
        if (buttonsDisabled) return;

        switch(button._TYPE)
        {
            case "characterSlot1":
                SoundManager.ExecuteSoundEvent("MenuClick");
                // Slot buttons are numbered 1 to 3 but map to indexes 0 to 2, both in activeSlot
                // and in the remove cases below.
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
            case "characterSelectionNode":
                iSelectableButton isb1 = (iSelectableButton)button;
                // Grid clicks pass true, so a second click on a fighter who is not ready does
                // nothing. Training or finishing needs the selectTroop button.
                this.CharacterNodeSelected(isb1, true);
                break;
            case "boostNode":
                iSelectableButton isb2 = (iSelectableButton)button;
                this.BoostNodeSelected(isb2, true);
                break;
            case "equipBattleBoost":
                // Acts on the highlighted boost with ownedOnly false, which allows a purchase.
                if (selectedBoost_Button != null)
                    this.BoostNodeSelected(selectedBoost_Button);
                break;
            case "selectTroop":
                if (selectedCharacter_Button != null)
                    this.CharacterNodeSelected(selectedCharacter_Button);
                break;
            case "selectedBoost":
                ShowBoostSelector();
                break;
            case "startBattle":
                // The battle only starts while selectedDifficulty is above zero, which its initial
                // value of 1 meets.
                if(selectedDifficulty > 0)
                {
                    StartBattle();
                }
                break;
            case "challengeBot":
                iAlert.ShowAlert("Not Yet Implemented.", "The Challenge Bot system is currently under construction and will be available in a future update.", "Okay");
                break;
            case "battleMap":
                SoundManager.ExecuteSoundEvent("MenuClick");
                BattleMapMenu.Show();
                break;
            case "shopMenu":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShopMenu.Show();
                break;
            case "backButton":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowDetails();
                break;
            case "socialMenu":
                SocialMenu.Show();
                break;
            case "arenaQuest":
                ArenaQuestModal.Show();
                break;
            // Leaderboards
            case "leaderboards":
                LeaderboardsMenu.Show();
                break;
            // Daily Quest menu
            case "dailyQuest":
                DailyQuestMenu.Show();
                break;
            case "eliteDraft":
                DraftBattleMenu.Show();
                break;
            case "closeButton":
                SoundManager.ExecuteSoundEvent("MenuClick");
                MainMenu.Show();
                break;
        }
    }

    /// <summary>
    /// A context press behaves exactly like a normal press, including the buttonsDisabled check.
    /// </summary>
    public override void ButtonContextPressed (iButton button)
    {
        this.ButtonPressed(button);
    }
}
