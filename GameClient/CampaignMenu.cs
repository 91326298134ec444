/*
 * Show stores the mission id in a static field and opens the screen, and Init reads it back to
 * fill in the briefing, the enemy slots and a default team. The screen switches between two
 * panels: the details panel, with the three team slots and the boost, and the fighter selector,
 * which fills whichever slot it was opened for. Every change goes into selectedCharacters or
 * selectedBoost and is redrawn by ShowDetails. StartBattle hands the team to Account.StartMission
 * and then locks the buttons.
 */
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

/// <summary>
/// Mission briefing, opened from a selected mission node on the campaign map: shows the mission
/// and its enemy team, and lets the player pick a difficulty, up to three fighters and a battle
/// boost before starting the mission battle.
/// </summary>
public class CampaignMenu : iManager
{
    #region Variables
    /// <summary>
    /// Set in Init and cleared in OnClose; while it is set, Show does nothing, so only one briefing
    /// is open at a time.
    /// </summary>
    private static CampaignMenu ActiveInstance;

    public UILabel MissionName;
    public UILabel MissionDescription;
    public UILabel DifficultyName;
    public UISprite RegionBanner;
    public iCharacterNode[] EnemySlots;
    public iCharacterNode CharacterSlot1;
    public iCharacterNode CharacterSlot2;
    public iCharacterNode CharacterSlot3;
    public GameObject RemoveCharacter1;
    public GameObject RemoveCharacter2;
    public GameObject RemoveCharacter3;
    public iBattleBoost BattleBoostSlot;
    public UISprite StartBattleButtonBG;
    public GameObject Details;
    public GameObject SelectFighters;
    public nui_AutoSizedGridOrdered CharacterGrid;
    public GameObject CharacterNodeTemplate;

    /// <summary>
    /// Static so Show can store it before Init, which runs on the new instance, reads it.
    /// </summary>
    private static int cachedMissionId;
    private Mission mission;
    /// <summary>
    /// Held as an int so SetDifficulty can compare it with mission.CurrentDifficulty() + 1.
    /// </summary>
    private int selectedDifficulty = (int)MissionExtensions.MissionDifficulties.Normal;
    /// <summary>
    /// Index into selectedCharacters, 0 to 2, that the fighter selector fills; set by
    /// ShowFighterSelector.
    /// </summary>
    private int activeSlot;
    /// <summary>
    /// -1 until a boost is picked; it is passed as is to BattleBoostSlot.Set and
    /// Account.StartMission.
    /// </summary>
    private int selectedBoost = -1;

    /// <summary>
    /// Always three entries, one per slot; null is an empty slot.
    /// </summary>
    private List<CharacterData> selectedCharacters = new List<CharacterData>() { null, null, null };

    /// <summary>
    /// Set after a successful Account.StartMission; from then on ButtonPressed ignores every
    /// button.
    /// </summary>
    private bool buttonsDisabled;
    #endregion

    #region API Methods
    public static void Show(int missionId)
    {
        if (ActiveInstance != null) return;

        cachedMissionId = missionId;
        DisplayUI("CampaignMenu");
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        // An unknown id logs an error, shows the battle map and returns with mission still null
        // and ActiveInstance already set; ButtonPressed ignores all buttons while mission is null.
        mission = Account.GetMission(cachedMissionId);
        if (mission == null)
        {
            DisplayUtils.LogError("CampaignMenu.Init : Invalid Mission ID [" + cachedMissionId + "]");
            BattleMapMenu.Show();
            return;
        }

        iQuickTab.Create("BattleMapMenu");
        CharacterNodeTemplate.SetActive(false);

        MissionName.text = Localization.GetString(mission.NameId);
        MissionDescription.text = Localization.GetString(mission.DescriptionId);
        DisplayUtils.SetRegionBanner(mission.RegionAtlasID, mission.RegionBannerID, RegionBanner);

        // Slots past the end of the enemy team are set to null, and team members beyond the slot
        // count are not shown.
        for (int i = 0; i < EnemySlots.Length; i++)
        {
            EnemySlots[i].Set(i < mission.Team.Count ? mission.Team[i] : null);
        }

        // Besides the selection, this writes the difficulty label, which the field's initial value
        // alone does not.
        SetDifficulty((int)MissionExtensions.MissionDifficulties.Normal);

        // The team starts as the first three deployable fighters in barracks order.
        int slot = 0;
        foreach (CharacterData character in Account.GetSortedCharacters())
        {
            if (slot >= 3) break;
            // Null and non-deployable fighters are skipped without using up a slot; with fewer
            // than three deployable fighters, the remaining slots stay null.
            if (character == null || !character.IsDeployable) continue;
            selectedCharacters[slot++] = character;
        }

        TutorialManager.Instance.FirstMissionBriefing();

        ShowDetails();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (ActiveInstance == this) ActiveInstance = null;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// A difficulty opens once the one below it has been won; others are refused.
    /// </summary>
    private void SetDifficulty(int difficulty)
    {
        if (difficulty < (int)MissionExtensions.MissionDifficulties.Normal) return;
        // With CurrentDifficulty() returning 1, a request for 2 is accepted and a request for 3
        // returns here, leaving the previous selection and its label unchanged.
        if (difficulty > mission.CurrentDifficulty() + 1) return;

        selectedDifficulty = difficulty;
        DifficultyName.text = ((MissionExtensions.MissionDifficulties)difficulty).ToString();
    }

    private void ShowDetails()
    {
        Details.SetActive(true);
        SelectFighters.SetActive(false);

        CharacterSlot1.Set(selectedCharacters[0]);
        CharacterSlot2.Set(selectedCharacters[1]);
        CharacterSlot3.Set(selectedCharacters[2]);
        RemoveCharacter1.SetActive(selectedCharacters[0] != null);
        RemoveCharacter2.SetActive(selectedCharacters[1] != null);
        RemoveCharacter3.SetActive(selectedCharacters[2] != null);
        BattleBoostSlot.Set(selectedBoost);

        // Only the look of the button changes here; StartBattle runs its own check for an empty
        // team.
        StartBattleButtonBG.spriteName = selectedCharacters.Any(c => c != null) ? "9slice_button" : "button_inactive";
    }

    private void ShowFighterSelector(int slot)
    {
        activeSlot = slot;
        Details.SetActive(false);
        SelectFighters.SetActive(true);

        // Nodes from the previous opening are destroyed before the grid is refilled.
        foreach (var go in CharacterGrid.objects)
        {
            if (go != null)
                Destroy(go.gameObject);
        }

        var outArray = new List<Transform>();
        foreach (CharacterData character in Account.GetSortedCharacters())
        {
            // Fighters already in any slot are left out, including the one in the slot being
            // edited; non-deployable fighters are listed, and CharacterNodeSelected handles them.
            if (character == null || selectedCharacters.Contains(character)) continue;

            CharacterSelectionNode.Create(CharacterNodeTemplate, character, this, outArray);
        }

        // The nodes collected in outArray replace the grid's list, and repositionNow makes the
        // grid lay them out again.
        CharacterGrid.objects = outArray.ToArray();
        CharacterGrid.repositionNow = true;
    }

    /// <summary>
    /// Only a deployable fighter fills the slot; a fighter still to be trained opens the training
    /// window.
    /// </summary>
    private void CharacterNodeSelected(int characterId)
    {
        CharacterData character = Account.GetCharacterInBarracks(characterId);
        // An id that is not in the barracks is ignored, and the selector stays open.
        if (character == null) return;

        // The tutorial hook runs before the deployability check, so it fires for untrained
        // fighters too.
        TutorialManager.Instance.MissionBriefingCharacterNodeSelected();

        if (!character.IsDeployable)
        {
            ModalTrainingWindow.Show();
            return;
        }

        SoundManager.ExecuteSoundEvent("SelectCharacter");
        // The chosen fighter goes into the slot the selector was opened for, replacing any fighter
        // already there, and ShowDetails returns to the details panel.
        selectedCharacters[activeSlot] = character;
        ShowDetails();
    }

    private void OnBattleBoostSelected(int boostId)
    {
        // Callback passed to ModalSelectBattleBoost.Show; the slot is redrawn with the new id.
        selectedBoost = boostId;
        ShowDetails();
    }

    private void StartBattle()
    {
        // Empty slots are dropped, so slots {null, A, B} send the team [A, B].
        List<CharacterData> team = selectedCharacters.Where(c => c != null).ToList();
        if (team.Count == 0)
        {
            iPushAlert.ShowAlert("Select at least one fighter!");
            return;
        }

        // If StartMission returns false, the buttons stay live, so the player can try again.
        if (Account.StartMission(mission.ID, selectedDifficulty, selectedBoost, team))
        {
            // Locked until the battle replaces this screen.
            buttonsDisabled = true;
            TutorialManager.Instance.MissionBriefingSelect();
        }
    }
    #endregion

    #region Button Handlers
    public override void ButtonPressed(iButton button)
    {
        if (buttonsDisabled || mission == null) return;

        switch (button._TYPE)
        {
            case "characterSlot1":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowFighterSelector(0);
                break;
            case "characterSlot2":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowFighterSelector(1);
                break;
            case "characterSlot3":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ShowFighterSelector(2);
                break;
            case "removeCharacter1":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                selectedCharacters[0] = null;
                ShowDetails();
                break;
            case "removeCharacter2":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                selectedCharacters[1] = null;
                ShowDetails();
                break;
            case "removeCharacter3":
                SoundManager.ExecuteSoundEvent("RemoveCharacter");
                selectedCharacters[2] = null;
                ShowDetails();
                break;
            case "characterSelectionNode":
                // The button's _ID carries the character id of the tapped node.
                CharacterNodeSelected(button._ID);
                break;
            case "selectedBoost":
                SoundManager.ExecuteSoundEvent("MenuClick");
                // Every boost key on the account is offered, and the choice comes back through
                // OnBattleBoostSelected.
                ModalSelectBattleBoost.Show(Account.BattleBoosts.Keys.ToList(), OnBattleBoostSelected, true);
                TutorialManager.Instance.MissionBriefing_BattleBoostModalLoaded();
                break;
            // No click sound plays here; SetDifficulty refuses locked difficulties without any
            // feedback.
            case "difficultyNormal":
                SetDifficulty((int)MissionExtensions.MissionDifficulties.Normal);
                break;
            case "difficultyHeroic":
                SetDifficulty((int)MissionExtensions.MissionDifficulties.Heroic);
                break;
            case "difficultyChampion":
                SetDifficulty((int)MissionExtensions.MissionDifficulties.Champion);
                break;
            case "trainTroops":
                SoundManager.ExecuteSoundEvent("MenuClick");
                ModalTrainingWindow.Show();
                break;
            case "startBattle":
                StartBattle();
                break;
            case "backButton":
                SoundManager.ExecuteSoundEvent("MenuClick");
                // In the selector, Back returns to the details panel without changing the slot;
                // from the details panel it opens the battle map.
                if (SelectFighters.activeSelf)
                {
                    ShowDetails();
                }
                else
                {
                    BattleMapMenu.Show();
                }
                break;
        }
    }

    /// <summary>
    /// A context press does the same as a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
    #endregion
}
