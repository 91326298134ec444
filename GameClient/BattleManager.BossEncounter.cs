/*
 * Keeps a battle in step with the server and with the local account's allies. Handlers added in
 * OnInit and removed in OnUnload do three things: report defeats of non-local characters to the
 * server, send health changes of non-local persisted characters to the server, and show the active
 * encounter's first horde dialogue when a horde character loads. ProcessAccountRoles counts the
 * roles of the local account and its connected allies, then applies or removes three upkeep
 * effects on the local characters. It runs once on activation and again, through a coroutine,
 * after each remote account update.
 */
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleManager_BossEncounter : BattleManager {

    #region Custom Methods
    /// <summary>
    /// Called when battle has been activated for the first time.
    /// </summary>
    protected override void OnBattleActivated() {
        base.OnBattleActivated();

        // Gives the local characters their role-based effects from the account data available at
        // activation, before any remote update arrives.
        ProcessAccountRoles();
    }
    /// <summary>
    /// Called when battle has been loaded but accounts have not been processed.
    /// </summary>
    protected override void OnInit() {
        base.OnInit();

        // The events are static, so they keep this instance's handlers alive after the battle
        // ends. OnUnload must remove each handler added here, or a later battle would trigger them
        // again.
        BattleEvents.OnCharacterDefeated += BE_OnCharacterDefeated;
        BattleEvents.OnDamageApplied += BE_OnDamageApplied;
        BattleEvents.OnHealApplied += BE_OnHealApplied;
        BattleEvents.OnHordeCharacterLoaded += BE_OnHordeCharacterLoaded;
    }
    /// <summary>
    /// Called when battle has been unloaded.
    /// </summary>
    protected override void OnUnload() {
        base.OnUnload();

        BattleEvents.OnCharacterDefeated -= BE_OnCharacterDefeated;
        BattleEvents.OnDamageApplied -= BE_OnDamageApplied;
        BattleEvents.OnHealApplied -= BE_OnHealApplied;

        BattleEvents.OnHordeCharacterLoaded -= BE_OnHordeCharacterLoaded;
    }

    /// <summary>
    /// Called when a remote account's data has been updated.
    /// </summary>
    protected override void OnRemoteAccountDataUpdated(RemoteAccountStatusModel data) {

        // The local account's own status updates never trigger a recount; only allies joining,
        // leaving or changing do.
        if(data.AccountData.ID == Account.AccountID) {
            return;
        }

        // Disconnected accounts also trigger a recount, which skips them and so drops their
        // bonuses.
        if (!data.IsConnected) {
            StartCoroutine(Process_RemoteAccountDataUpdated(data));
            return;
        }

        StartCoroutine(Process_RemoteAccountDataUpdated(data));
    }

    #endregion

    #region Event Methods
    /// <summary>
    /// When a character has been defeated
    /// </summary>
    private void BE_OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (character == null)
            return;

        // A TeamId equal to the local account ID marks the local player's own character, so only
        // defeats of other teams' characters are reported.
        if (character.TeamId == Account.AccountID)
            return;

        GameOperations.HordeCharacterDefeated();
    }

    /// <summary>
    /// BE_OnDamageApplied
    /// </summary>
    private void BE_OnDamageApplied(BattleAbilityEffect source, CharacterManager character, string type, float amount) {

        if(character == null) {
            return;
        }

        if(character.TeamId == Account.AccountID) {
            return;
        }

        // Only persisted characters have their health reported; damage to other non-local
        // characters stays local.
        if(!character.CachedCharacter.IsPersisted) {
            return;
        }

        // The cast truncates the amount, so 12.9 damage is sent as 12.
        GameOperations.PersistedCharacterHelthModified(new PersistedCharacterHealthModification {
            DamageAmount = (int)amount,
            TargetCharacterBattleId = character.BattleCharacterGuid
        });
    }

    private void BE_OnHealApplied(BattleAbilityEffect source, CharacterManager character, string type, float amount) {
        if (character == null) {
            return;
        }

        if (character.TeamId == Account.AccountID) {
            return;
        }

        if (!character.CachedCharacter.IsPersisted) {
            return;
        }

        // The cast binds before the negation, so a heal of 7.6 becomes 7 and is sent as a
        // DamageAmount of -7. A heal is therefore reported as negative damage.
        GameOperations.PersistedCharacterHelthModified(new PersistedCharacterHealthModification {
            DamageAmount = (int)amount * -1,
            TargetCharacterBattleId = character.BattleCharacterGuid
        });
    }

    /// <summary>
    /// When a horde character has been loaded and instantiated.
    /// </summary>
    private void BE_OnHordeCharacterLoaded(CharacterManager character) {

        // Each link of the alliance, active raid and active encounter chain may be null, and any
        // missing link skips the dialogue.
        if (Account.Alliance == null) {
            return;
        }

        if (Account.Alliance.ActiveRaid == null) {
            return;
        }

        if (Account.Alliance.ActiveRaid.ActiveEncounter == null) {
            return;
        }
            
        Account.ShowEncounterFirstHordeDialogue(Account.Alliance.ActiveRaid.ActiveEncounter.Id);
    }
    #endregion

    #region Process Remote Account Data
    IEnumerator Process_RemoteAccountDataUpdated(RemoteAccountStatusModel data) {

        // Waits one frame first so the update is not handled in the same frame it arrived. It then
        // keeps waiting while IsWaitingOnProcessing(false) returns true, and recounts only after
        // that.
        yield return null;

        while(IsWaitingOnProcessing(false)) {
            yield return null;
        }

        ProcessAccountRoles();
    }
    #endregion
    #region Process Account Roles
    void ProcessAccountRoles() {

        var mainAccount = BattleSystem.CurrentBattle.BattleData.GetPlayerAccount();

        int supportCount = 0;
        int teamSupportCount = 0;
        int tankCount = 0;
        // Starts at 1 to count the main account itself. The loop below skips the main account, so
        // it is never counted twice.
        int accountCount = 1;

        foreach(var acc in RemoteAccountData.Values) {

            if(!acc.IsConnected) {
                continue;
            }

            // Accounts from a different alliance (AllyId) add nothing to any count.
            if(acc.AccountData.AllyId != mainAccount.AllyId) {
                continue;
            }

            if(acc.AccountData.ID == mainAccount.ID) {
                continue;
            }

            // Every connected ally raises accountCount, even one whose role matches none of the
            // three cases below.
            accountCount++;
            switch (acc.AccountData.Team.Role) {
                case TeamRoles.Tank:
                    tankCount = tankCount + 1;
                    break;
                case TeamRoles.Support:
                    supportCount = supportCount + 1;
                    break;
                case TeamRoles.DamageDealer:
                    teamSupportCount = teamSupportCount + 1;
                    break;
            }
        }

        // The main account's own role is added after the loop. As a result, a DamageDealer main
        // account always leaves teamSupportCount at 1 or more.
        switch (mainAccount.Team.Role) {
            case TeamRoles.Tank:
                tankCount = tankCount + 1;
                break;
            case TeamRoles.Support:
                supportCount = supportCount + 1;
                break;
            case TeamRoles.DamageDealer:
                teamSupportCount = teamSupportCount + 1;
                break;
        }

        foreach(var c in CharacterManagers) {

            // Only characters belonging to the local account receive or lose these effects.
            if(c.CachedAccount.ID != Account.AccountID) {
                continue;
            }

            if(c.CachedCharacter.IsActive && !c.CachedCharacter.IsDead) {

                // For example, take a DamageDealer main account with one connected Tank ally and
                // one connected Support ally. The counts become accountCount 3, tankCount 1,
                // supportCount 1 and teamSupportCount 1. This branch then applies IncreaseUpkeepPP
                // with 3 and 0.05, or with 0.1 when alliance boost 3 is active.
                if(teamSupportCount > 0 && mainAccount.Team.Role == TeamRoles.DamageDealer) {
                    if (Account.HasActiveAllianceBoost(3)) {
                        c.ApplyEffect(null, EffectTypes.IncreaseUpkeepPP, 5151, accountCount, 0.1f, false, false, true, string.Empty, string.Empty);
                    } else {
                        c.ApplyEffect(null, EffectTypes.IncreaseUpkeepPP, 5151, accountCount, 0.05f, false, false, true, string.Empty, string.Empty);
                    }
                } else {
                    c.RemoveAllEffectsByType(EffectTypes.IncreaseUpkeepPP);
                }

                if(supportCount > 0) {
                    // The count passed here is supportCount, while the other two effects receive
                    // accountCount.
                    c.ApplyEffect(null, EffectTypes.UpkeepPPRestored, 5152, supportCount, 0.03f, false, false, true, string.Empty, string.Empty);
                } else {
                    c.RemoveAllEffectsByType(EffectTypes.UpkeepPPRestored);
                }

                if(tankCount > 0) {
                    c.ApplyEffect(null, EffectTypes.UpkeepHPDamageIncreased, 5153, accountCount, 0.03f, false, false, true, string.Empty, string.Empty);
                }else {
                    c.RemoveAllEffectsByType(EffectTypes.UpkeepHPDamageIncreased);
                }
            }else {
                // An inactive or dead character loses only IncreaseUpkeepPP. Any UpkeepPPRestored
                // or UpkeepHPDamageIncreased it already has is left in place.
                if (c.HasStatusEffect(EffectTypes.IncreaseUpkeepPP)) {
                    c.RemoveAllEffectsByType(EffectTypes.IncreaseUpkeepPP);
                }
            }
            
        }
    }
    #endregion //Process Account Roles
}
