/*
 * Runs the team picker for one accepted duel. Show stores the duel request in a static field
 * before the prefab exists, and Init reads it to name the opponent and to prefill the slots from
 * saved preferences. A slot button remembers its index in activeSlot and opens a character picker;
 * the picker's callback writes into that slot and redraws. Submitting sends the fighter ids, the
 * boost and the duel id to the server, locks the buttons and shows the queue. Cancel tells the
 * server and returns to the previous menu.
 */
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

/// <summary>
/// Team selection for an accepted duel: up to three fighters and a battle boost are submitted for
/// the duel, then the queue waits for the opponent's team.
/// </summary>
public class DuelMenu : iManager
{
    #region Variables
    /// <summary>
    /// Set in Init and cleared in OnClose only while it still points at this instance, so Show does
    /// nothing while a duel menu is open.
    /// </summary>
    public static DuelMenu ActiveInstance;

    public UILabel OpponentName;
    public iCharacterNode CharacterSlot1;
    public iCharacterNode CharacterSlot2;
    public iCharacterNode CharacterSlot3;
    public iBattleBoost BattleBoostSlot;
    public UISprite StartBattleButtonBG;

    /// <summary>
    /// Static because Show runs before any instance exists; Init reads it, so Show must come first.
    /// </summary>
    private static DuelRequestModel cachedDuel;

    /// <summary>
    /// Always three entries, one per slot; null is an empty slot.
    /// </summary>
    private List<CharacterData> selectedCharacters = new List<CharacterData>() { null, null, null };
    /// <summary>
    /// -1 means no boost chosen; the value goes into BattleBoostID unchanged.
    /// </summary>
    private int selectedBoost = -1;
    /// <summary>
    /// The slot whose button opened the picker; OnCharacterSelected writes into it because the
    /// picker callback carries no slot.
    /// </summary>
    private int activeSlot;
    /// <summary>
    /// Only SubmitTeam sets this, and nothing in this class clears it, so after a submit every
    /// button of this instance is ignored.
    /// </summary>
    private bool buttonsDisabled;
    #endregion

    #region API Methods
    public static void Show(DuelRequestModel duel)
    {
        if (ActiveInstance != null) return;

        cachedDuel = duel;
        DisplayUI("DuelMenu");
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        // The opponent is whichever side of the request this account is not.
        string opponent = cachedDuel.SourceID == Account.AccountID ? cachedDuel.TargetName : cachedDuel.SourceName;
        // Keeps the text before the first '#', so "Rex#42" shows "Rex"; a null name shows empty.
        OpponentName.text = (opponent ?? string.Empty).Split('#')[0];

        // The arena team saved by the multiplayer menu is offered first.
        RestoreSlot(0, "MMLCS1");
        RestoreSlot(1, "MMLCS2");
        RestoreSlot(2, "MMLCS3");

        UpdateSlots();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (ActiveInstance == this) ActiveInstance = null;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Fills the slot only when the key is saved and the account owns that character and it is
    /// deployable; otherwise the slot stays null.
    /// </summary>
    private void RestoreSlot(int slot, string key)
    {
        if (!PlayerPrefs.HasKey(key)) return;

        int id = PlayerPrefs.GetInt(key);
        if (Account.HasCharacter(id) && Account.Characters[id].IsDeployable)
        {
            selectedCharacters[slot] = Account.Characters[id];
        }
    }

    private void UpdateSlots()
    {
        CharacterSlot1.Set(selectedCharacters[0]);
        CharacterSlot2.Set(selectedCharacters[1]);
        CharacterSlot3.Set(selectedCharacters[2]);
        BattleBoostSlot.Set(selectedBoost);

        // This only changes the button's look; SubmitTeam checks for an empty team again.
        StartBattleButtonBG.spriteName = selectedCharacters.Any(c => c != null) ? "9slice_button" : "button_inactive";
    }

    private void SelectFighter(int slot)
    {
        activeSlot = slot;
        // Leaves out fighters already in any slot, the clicked slot's own occupant included, so
        // the same fighter can't fill two slots; picking replaces the occupant.
        List<CharacterData> available = Account.GetSortedCharacters()
            .Where(c => c != null && c.IsDeployable && !selectedCharacters.Contains(c)).ToList();
        ModalSelectCharacter.Show(available, OnCharacterSelected);
    }

    private void OnCharacterSelected(CharacterData character)
    {
        // A null pick means the picker was dismissed; the slot keeps its fighter.
        if (character == null) return;

        selectedCharacters[activeSlot] = character;
        UpdateSlots();
    }

    private void OnBattleBoostSelected(int boostId)
    {
        selectedBoost = boostId;
        UpdateSlots();
    }

    private void SubmitTeam()
    {
        // Keeps slot order and closes gaps, so slots [A, empty, C] send [A's id, C's id].
        List<int> team = selectedCharacters.Where(c => c != null).Select(c => c.CharacterID).ToList();
        if (team.Count == 0)
        {
            iPushAlert.ShowAlert("Select at least one fighter!");
            return;
        }

        // Locked before the request goes out so a second tap can't submit the team twice.
        buttonsDisabled = true;

        GameOperations.SubmitTeamForDuel(new StartBattleRequestModel {
            BattleType = BattleTypes.Duel,
            DuelId = cachedDuel.DuelId,
            BattleBoostID = selectedBoost,
            Team = team
        });

        MultiplayerQueue.Show(BattleTypes.Internal_ArenaDuel_1v1, "Waiting for opponent");
    }
    #endregion

    #region Button Handlers
    public override void ButtonPressed(iButton button)
    {
        if (buttonsDisabled) return;

        switch (button._TYPE)
        {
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
                selectedCharacters[0] = null;
                UpdateSlots();
                break;
            case "removeCharacter2":
                selectedCharacters[1] = null;
                UpdateSlots();
                break;
            case "removeCharacter3":
                selectedCharacters[2] = null;
                UpdateSlots();
                break;
            case "selectedBoost":
                ModalSelectBattleBoost.Show(Account.BattleBoosts.Keys.ToList(), OnBattleBoostSelected, true);
                break;
            case "startBattle":
                SubmitTeam();
                break;
            case "cancel":
                SoundManager.ExecuteSoundEvent("MenuClick");
                // The server is told first, then the previous menu is loaded, which closes this
                // one.
                GameOperations.CancelDuel();
                Account.LoadLastMenu();
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
    #endregion
}
