using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

/// <summary>
/// Elite tournament hub. Before a draft it offers the entry; during the draft it resumes the
/// picks; once the draft is complete it fights with a team of drafted fighters and a drafted boost
/// until the player resigns and collects the rank reward.
/// </summary>
public class DraftBattleMenu : iManager
{
    #region Variables
    private static DraftBattleMenu ActiveInstance;

    /// <summary>
    /// Set while a modal of this menu (queue, resign) is open; the modal clears it.
    /// </summary>
    public static bool buttonsDisabled = false;
    public static bool isReady = true;

    public GameObject EntryPanel;
    public GameObject DraftingPanel;
    public GameObject TeamPanel;
    public UILabel EntryFee;
    public UILabel Victories;
    public UILabel RankName;
    public UISprite RankIcon;
    public iCharacterNode CharacterSlot1;
    public iCharacterNode CharacterSlot2;
    public iCharacterNode CharacterSlot3;
    public iBattleBoost BattleBoostSlot;
    public UISprite StartBattleButtonBG;

    /// <summary>
    /// Drafted character ids, one per slot; 0 is an empty slot.
    /// </summary>
    private int[] selectedCharacters = new int[3];
    private int selectedBoost = -1;
    private int activeSlot;
    #endregion

    #region API Methods
    /// <summary>
    /// Returns false when the menu is already open.
    /// </summary>
    public static bool Show()
    {
        if (ActiveInstance != null) return false;

        DisplayUI("DraftBattleMenu");
        return true;
    }

    /// <summary>
    /// Completion callback of the reward modals: the finished draft is shown as over.
    /// </summary>
    public static void OnRewardReceived()
    {
        if (ActiveInstance != null)
        {
            ActiveInstance.Refresh();
        }
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        iQuickTab.Create("DraftBattleMenu");

        // Read by the quick tab's battle button to reopen this menu.
        PlayerPrefs.SetInt("mm_lbm", 3);

        buttonsDisabled = false;
        isReady = true;

        // The multiplayer menu's "new tournament" banner is shown until the tournament is visited.
        Account.AddOrUpdateProfileItem("ETB_New", "1");

        // The team starts as the first three drafted fighters.
        int slot = 0;
        foreach (int id in Account.EquippedDraftCharacters.Keys.Take(3))
        {
            selectedCharacters[slot++] = id;
        }

        Refresh();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (ActiveInstance == this) ActiveInstance = null;
    }
    #endregion

    #region Private Methods
    private void Refresh()
    {
        bool drafting = Account.DraftStarted && !Account.DraftCompleted;
        bool fighting = Account.DraftStarted && Account.DraftCompleted;

        EntryPanel.SetActive(!Account.DraftStarted);
        DraftingPanel.SetActive(drafting);
        TeamPanel.SetActive(fighting);

        EntryFee.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + EliteTournament.EntryFee;
        Victories.text = Account.CurrentDraftVictories.ToString();
        RankName.text = EliteTournament.GetDraftRank(Account.CurrentDraftVictories);
        DisplayUtils.SetDraftRankIcon(Account.CurrentDraftVictories, RankIcon);

        // Fighters lost in battle leave the drafted team, and a spent boost leaves the pool.
        for (int i = 0; i < selectedCharacters.Length; i++)
        {
            if (!Account.HasDraftCharacter(selectedCharacters[i])) selectedCharacters[i] = 0;
        }

        if (!Account.DraftedBattleBoosts.Contains(selectedBoost)) selectedBoost = -1;

        CharacterSlot1.Set(GetDraftCharacter(selectedCharacters[0]));
        CharacterSlot2.Set(GetDraftCharacter(selectedCharacters[1]));
        CharacterSlot3.Set(GetDraftCharacter(selectedCharacters[2]));
        BattleBoostSlot.Set(selectedBoost);
        StartBattleButtonBG.spriteName = selectedCharacters.Any(id => id != 0) ? "9slice_button" : "button_inactive";
    }

    /// <summary>
    /// Drafted fighters fight at the tournament's level, whatever the account's own copy is.
    /// </summary>
    private static CharacterData GetDraftCharacter(int id)
    {
        if (id == 0) return null;

        return new CharacterData(id, Account.AdjustedDraftCharacterLevel, 1);
    }

    private void SelectFighter(int slot)
    {
        activeSlot = slot;
        List<CharacterData> available = Account.EquippedDraftCharacters.Keys
            .Where(id => !selectedCharacters.Contains(id))
            .Select(id => GetDraftCharacter(id)).ToList();
        ModalSelectCharacter.Show(available, OnCharacterSelected);
    }

    private void OnCharacterSelected(CharacterData character)
    {
        if (character == null) return;

        selectedCharacters[activeSlot] = character.CharacterID;
        Refresh();
    }

    private void OnBattleBoostSelected(int boostId)
    {
        selectedBoost = boostId;
        Refresh();
    }

    private void StartBattle()
    {
        if (!Account.DraftCompleted) return;

        List<int> team = selectedCharacters.Where(id => id != 0).ToList();
        if (team.Count == 0)
        {
            iPushAlert.ShowAlert("Select at least one fighter!");
            return;
        }

        buttonsDisabled = true;
        Account.QueueForDraftMatch(team, selectedBoost);
        MultiplayerQueue.Show(BattleTypes.Internal_ArenaDraftRandom_3v3, "Searching for opponent");
    }
    #endregion

    #region Button Handlers
    public override void ButtonPressed(iButton button)
    {
        if (buttonsDisabled || !isReady) return;

        switch (button._TYPE)
        {
            case "enterTournament":
                // A tournament under way is never entered (and paid for) again.
                if (Account.DraftStarted) return;
                SoundManager.ExecuteSoundEvent("MenuClick");
                // The server's reply opens the character draft.
                if (Account.EnterEliteTournament())
                {
                    buttonsDisabled = true;
                }
                break;
            case "continueDraft":
                SoundManager.ExecuteSoundEvent("MenuClick");
                Account.ContinueDrafting();
                break;
            case "characterSlot1":
                SelectFighter(0);
                break;
            case "characterSlot2":
                SelectFighter(1);
                break;
            case "characterSlot3":
                SelectFighter(2);
                break;
            case "removeCharacter1":
                selectedCharacters[0] = 0;
                Refresh();
                break;
            case "removeCharacter2":
                selectedCharacters[1] = 0;
                Refresh();
                break;
            case "removeCharacter3":
                selectedCharacters[2] = 0;
                Refresh();
                break;
            case "selectedBoost":
                ModalSelectBattleBoost.Show(Account.DraftedBattleBoosts, OnBattleBoostSelected);
                break;
            case "startBattle":
                StartBattle();
                break;
            case "resign":
                if (!Account.DraftStarted) return;
                buttonsDisabled = true;
                ModalQuitDraft.Show();
                break;
            case "closeButton":
                SoundManager.ExecuteSoundEvent("MenuClick");
                MainMenu.Show();
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
    #endregion
}
