using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
#region Definition Methods
/// <summary>
/// Horde raid manager: reports enemy defeats to the server and shows the encounter's first horde
/// dialogue.
/// </summary>
public class BattleManager_HordeEncounter : BattleManager
{
    #region Methods

    /// <summary>
    /// Called when battle has been activated for the first time.
    /// </summary>
    protected override void OnBattleActivated()
    {
        base.OnBattleActivated();
        // Requests the remote players' statuses after the base start so their answers arrive once
        // the battle is running.
        GameOperations.RequestRemoteAccountStatuses();
    }

    /// <summary>
    /// Called when battle has been loaded but accounts have not been processed.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        // Subscribed in OnInit and removed in OnUnload, since the static events outlive this
        // manager.
        BattleEvents.OnCharacterDefeated += HE_OnCharacterDefeated;

        BattleEvents.OnHordeCharacterLoaded += HE_OnHordeCharacterLoaded;
    }

    /// <summary>
    /// Called when battle has been unloaded.
    /// </summary>
    protected override void OnUnload()
    {
        base.OnUnload();

        BattleEvents.OnCharacterDefeated -= HE_OnCharacterDefeated;

        BattleEvents.OnHordeCharacterLoaded -= HE_OnHordeCharacterLoaded;
    }

    /// <summary>
    /// When a character has been defeated
    /// </summary>
    private void HE_OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (character == null)
            return;

        // Defeats of the local account's own characters are not reported.
        if (character.TeamId == Account.AccountID)
            return;

        GameOperations.HordeCharacterDefeated();
    }

    /// <summary>
    /// When a horde character has been loaded and instantiated.
    /// </summary>
    private void HE_OnHordeCharacterLoaded(CharacterManager character)
    {
        // Outside an active raid encounter, no dialogue is shown.
        if(Account.Alliance == null) {
            return;
        }

        if(Account.Alliance.ActiveRaid == null) {
            return;
        }

        if(Account.Alliance.ActiveRaid.ActiveEncounter == null) {
            return;
        }

        Account.ShowEncounterFirstHordeDialogue(Account.Alliance.ActiveRaid.ActiveEncounter.Id);
    }

    #endregion
}
#endregion
