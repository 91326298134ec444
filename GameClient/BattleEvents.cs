// ###################################################################
// Battle Events
// Events catalogue. Since we're using static classes, there's no need
// for checking for subscribers.
// ###################################################################
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System;
using UnityEngine;

/// <summary>
/// Event catalogue for all the triggerable events related to in-game battles.
/// </summary>
public static class BattleEvents
{
    #region Delegates

    /// <summary>
    /// Handlers share one ref bool, so each subscriber sees and may overwrite the value left by the
    /// ones before it; the last writer wins.
    /// </summary>
    public delegate void AbilityActivatedDelegate(BattleAbility ability, CharacterManager target, ref bool value);
    public delegate void CharacterTappedDelegate(CharacterManager target, ref bool value);
    public delegate void AbilityEffectTargetingRequest(BattleAbilityEffect effect, CharacterManager target, ref bool value);
    /// <summary>
    /// Allocation handlers run in subscription order on one ref float, so a multiplier and a flat
    /// bonus give different results depending on which was added first.
    /// </summary>
    public delegate void AbilityEffectAllocationDelegate(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float value);
    /// <summary>
    /// The remote variant carries a source string and language id instead of an effect, since
    /// remote abilities have no local effect object.
    /// </summary>
    public delegate void RemoteAbilityEffectAllocationDelegate(string source, int sourceLanguageId, CharacterManager target, ref float value);
    public delegate void StatusEffectApplicationRequest(BattleStatusEffectModel model, ref bool value);
    public delegate void ReviveApplicationRequest(CharacterManager target, ref bool value);
    public delegate void CharacterEncumberanceCheckDelegate(CharacterManager target, ref bool value);
    /// <summary>
    /// Cost handlers adjust the ref int in place; the caller reads the final value after every
    /// handler has run.
    /// </summary>
    public delegate void AbilityCostCheckDelegate(BattleAbility effect, ref int value);
    /// <summary>
    /// The chance is passed by ref so several handlers can stack changes on it before the roll.
    /// </summary>
    public delegate void AbilityEffectExecutionChanceRequestDelegate(BattleAbilityEffect effect, CharacterManager target, ref float chance);

    #endregion


    #region Event Definitions

    #region Battle Flow & System Events

    /// <summary>
    /// Triggered when all assets for battle have been loaded. (Music, Characters, etc)
    /// </summary>
    public static event Action OnAllAssetsLoaded;

    /// <summary>
    /// Triggered when battle has been loaded and final preparations have been completed
    /// by the BattleManager.
    /// </summary>
    public static event Action OnBattleLoaded;

    /// <summary>
    /// Triggered when battle entry animation begins.
    /// </summary>
    public static event Action OnBattleStartIn;

    /// <summary>
    /// Triggered when battle entry animation ends.
    /// </summary>
    public static event Action OnBattleStartOut;

    /// <summary>
    /// Triggered when battle result animation begins.
    /// </summary>
    public static event Action OnBattleEndIn;

    /// <summary>
    /// Triggered when battle result animation ends.
    /// </summary>
    public static event Action OnBattleEndOut;

    /// <summary>
    /// Triggered when battle has been unloaded.
    /// </summary>
    public static event Action OnBattleUnloaded;
    
    /// <summary>
    /// Triggered when in-battle results have been received from server
    /// </summary>
    public static event Action OnBattleResultsReceived;

    /// <summary>
    /// Triggered when AP is modified.
    /// </summary>
    public static event Action<int> OnAPModified;

    /// <summary>
    /// Triggered just before the server requests a player-controlled team to
    /// start their turn.
    /// </summary>
    public static event Action<int> OnRoundStartIn;

    /// <summary>
    /// Triggered when a turn is officially started.
    /// </summary>
    public static event Action<int> OnRoundStartOut;

    /// <summary>
    /// Triggered just before a round ends.
    /// </summary>
    public static event Action<int> OnRoundEndIn;

    /// <summary>
    /// Triggered when a round has ended.
    /// </summary>
    public static event Action<int> OnRoundEndOut;

    /// <summary>
    /// Triggered just before value for TeamId is subtracted from event. 
    /// </summary>
    public static event Action OnTurnStartIn;

    /// <summary>
    /// Triggered when TeamId was succesfully subtracted from event OnTurnStartIn. 
    /// </summary>
    public static event Action OnTurnStartOut;

    /// <summary>
    /// Triggered just before a turn ends.
    /// </summary>
    public static event Action OnTurnEndIn;

    /// <summary>
    /// Triggered when a turn has ended.
    /// </summary>
    public static event Action OnTurnEndOut;
    
    /// <summary>
    /// Triggered when local player or an enemy operation has forfeited the match.
    /// </summary>
    public static event Action OnForfeit;
    
    /// <summary>
    /// Triggered when player has disconnected. First parameter is account ID of disconnected player.
    /// </summary>
    public static event Action<int> OnPlayerDisconnected;
    
    /// <summary>
    /// Triggered when disconnected player has reconnected. First parameter is account ID of disconnected player.
    /// </summary>
    public static event Action<int> OnPlayerReconnected;
    #endregion

    #region System Character Events

    /// <summary>
    /// Triggered when character is found for the first time add unit to cached team dictionary.
    /// </summary>
    public static event Action<CharacterManager> OnCharacterAddedToTeam;
    
    /// <summary>
    /// Triggered when character is fully loaded and set in-battle.
    /// </summary>
    public static event Action<CharacterManager> OnCharacterLoaded;

    /// <summary>
    /// Triggered when character is unloaded pre battle exit.
    /// </summary>
    public static event Action<CharacterManager> OnCharacterUnloaded;

    /// <summary>
    /// Triggered when horde creature has been loaded and further modifications should be applied.
    /// </summary>
    public static event Action<CharacterManager> OnHordeCharacterLoaded;

    /// <summary>
    /// Triggered when character's encumberance is checked.
    /// </summary>
    public static event CharacterEncumberanceCheckDelegate OnCharacterEncumberanceCheck;

    /// <summary>
    /// Triggered when character is defeated.
    /// </summary>
    public static event Action<CharacterManager, BattleAbilityEffect> OnCharacterDefeated;
    
    /// <summary>
    /// Triggered when local character is defeated.
    /// </summary>
    public static event Action<CharacterManager> OnClientCharacterDefeated;

    /// <summary>
    /// Triggered when character is revived.
    /// </summary>
    public static event Action<CharacterManager> OnCharacterRevived;


    /// <summary>
    /// Triggered when an action to revive is requsted.
    /// </summary>
    public static event ReviveApplicationRequest OnCharacterReviveRequested;

    /// <summary>
    /// Triggered when character's health is modified.
    /// </summary>
    public static event Action<CharacterManager> OnCharacterHealthModified;

    /// <summary>
    /// Triggered when character's PP is modified.
    /// </summary>
    public static event Action<CharacterManager> OnCharacterPowerModified;

    /// <summary>
    /// Triggered when ability is checked if it is modified.
    /// </summary>
    public static event AbilityCostCheckDelegate OnAbilityCostCheck_Modify;

    /// <summary>
    /// Triggered when ability is checked if it is modified.
    /// </summary>
    public static event AbilityCostCheckDelegate OnAbilityCostCheck_Set;

    #endregion

    #region Ability Events

    /// <summary>
    /// Triggered when an ability effect checks if it requires a target.
    /// </summary>
    public static event AbilityEffectTargetingRequest OnAbilityEffectRequestsTarget;

    /// <summary>
    /// Triggered when ability is activated.
    /// </summary>
    public static event AbilityActivatedDelegate OnAbilityActivated;

    /// <summary>
    /// Triggered when an effect is activated.
    /// </summary>
    public static event AbilityEffectTargetingRequest OnAbilityEffectActivated;

    /// <summary>
    /// Triggered when an effect has executed it's logic.
    /// </summary>
    public static event Action<BattleAbilityEffect, CharacterManager> OnAbilityEffectLogicExecuted;

    /// <summary>
    /// Triggered when an effect fails to execute it's logic.
    /// </summary>
    public static event Action<BattleAbilityEffect, CharacterManager> OnAbilityEffectLogicFailed;

    /// <summary>
    /// Triggered when an effect has completed processing.
    /// </summary>
    public static event Action<BattleAbilityEffect, CharacterManager, bool> OnAbilityEffectComplete;

    /// <summary>
    /// Triggered when an ability has completed processing.
    /// </summary>
    public static event Action<BattleAbility, CharacterManager, bool> OnAbilityComplete;

    /// <summary>
    /// Triggered when an ability effect requests to check if execution chance should be modified.
    /// </summary>
    public static event AbilityEffectExecutionChanceRequestDelegate OnAbilityEffectExecutionChanceRequest;

    #endregion

    #region Status Effect Events

    /// <summary>
    /// Triggered when a status effect is about to be added to a character.
    /// </summary>
    public static event StatusEffectApplicationRequest OnStatusEffectAdded;

    /// <summary>
    /// Triggered when a status effect has been successfully added.
    /// </summary>
    public static event Action<StatusEffect> OnStatusEffectApplied;

    /// <summary>
    /// Triggered when a status effect is removed.
    /// </summary>
    public static event Action<StatusEffect> OnStatusEffectRemoved;

    /// <summary>
    /// Triggered when a status effect is updated.
    /// </summary>
    public static event Action<StatusEffect> OnStatusEffectUpdated;

    #endregion

    #region Damage Events

    /// <summary>
    /// Triggered when damage is allocated for an ability.
    /// </summary>
    public static event AbilityEffectAllocationDelegate OnDamageAllocation;

    /// <summary>
    /// Triggered when heal is allocated for an ability.
    /// </summary>
    public static event AbilityEffectAllocationDelegate OnHealAllocation;

    /// <summary>
    /// Triggered when damage has been allocated.
    /// </summary>
    public static event Action<BattleAbilityEffect, CharacterManager, string, float> OnDamageApplied;

    /// <summary>
    /// Triggered when damage is allocated by a remote player.
    /// </summary>
    public static event RemoteAbilityEffectAllocationDelegate OnRemoteDamageAllocation;

    /// <summary>
    /// Triggered when damage has been allocated.
    /// </summary>
    public static event Action<string, int, CharacterManager, float> OnRemoteDamageApplied;

    /// <summary>
    /// Triggered when heal has been allocated.
    /// </summary>
    public static event Action<BattleAbilityEffect, CharacterManager, string, float> OnHealApplied;

    /// <summary>
    /// Triggered when heal has been allocated.
    /// </summary>
    public static event Action<string, int, CharacterManager, float> OnRemoteHealApplied;

    #endregion

    #region Input Events

    /// <summary>
    /// Triggered when a character is tapped.
    /// </summary>
    public static event CharacterTappedDelegate OnCharacterTapped;


    #endregion

    #region Selection and Targeting Events

    /// <summary>
    /// Triggered when a character is selected for execution.
    /// </summary>
    public static event Action<CharacterManager> OnCharacterSelected;

    /// <summary>
    /// Triggered when the caller character has been selected for execution.
    /// </summary>
    public static event Action<CharacterManager> OnCasterSelected;

    /// <summary>
    /// Triggered when the receiver character has been selected for execution.
    /// </summary>
    public static event Action<CharacterManager> OnTargetSelected;

    /// <summary>
    /// Triggered when an ability has been selected to be executed (is selected but not sent to the server yet).
    /// </summary>
    public static event Action<BattleAbility> OnAbilitySelected;

    /// <summary>
    /// Triggered when an ability selection has been confirmed.
    /// </summary>
    public static event Action<BattleAbility> OnAbilityConfirmed;

    #endregion

    #region Animation & Visuals Events

    /// <summary>
    /// Triggered when character is returning to it's initial position.
    /// </summary>
    public static event Action<BattleAbility> OnCharacterArriveBack;

    /// <summary>
    /// OnVisualImpact
    /// </summary>
    public static event Action<BattleAbility, CharacterManager> OnVisualImpact;

    /// <summary>
    /// OnVisualHealthModified
    /// </summary>
    public static event Action<CharacterManager> OnVisualHealthModified;

    /// <summary>
    /// OnAbilityAnimationComplete
    /// </summary>
    public static event Action<BattleAbility> OnAbilityAnimationComplete;

    /// <summary>
    /// OnCinematicAbilityActivate
    /// </summary>
    public static event Action<BattleAbility> OnCinematicAbilityActivate;

    /// <summary>
    /// OnDisplayEmote(int sourceId, int packageId, int emoteId);
    /// </summary>
    public static event Action<int, int, int> OnDisplayEmote;
    #endregion

    #region Remote Player Events
    /// <summary>
    /// Fired when a remote player has entered a battle. Parameter value will contain the remote account status.
    /// </summary>
    public static event Action<RemoteAccountStatusModel> OnRemotePlayerEnteredBattle;

    /// <summary>
    /// Fired when a remote player has left the battle. Parameter value will contain the remote account status.
    /// </summary>
    public static event Action<RemoteAccountStatusModel> OnRemotePlayerLeftBattle;

    /// <summary>
    /// Fired when a remote player has updated their status in battle. Parameter value will contain the remote account status.
    /// </summary>
    public static event Action<RemoteAccountStatusModel> OnRemotePlayerDataUpdated;

    /// <summary>
    /// Fired when a remote player has defeated a horde character.
    /// </summary>
    public static event Action<HordeCharacterDefeatedModel> OnRemoteHordeCharacterDefeated;

    #endregion

    #region Cinematic Events

    /// <summary>
    /// The event name is a free-form string that the source and target listeners match on; either
    /// character may be null for cinematics without one.
    /// </summary>
    public static event Action<string, CharacterManager, CharacterManager> OnCustomCinematicEvent;

    #endregion

    #region Misc Events

    /// Fired when battle characters have been repositioned
    public static event Action OnCharactersRepositioned;

    /// <summary>
    /// Fired when an animation has been played.
    /// </summary>
    public static event Action<string, CharacterManager, AnimatorStateInfo> OnAnimationPlayed;

    #endregion

    #endregion
    #region Trigger Methods

    #region Battle Flow & System Methods

    /// <summary>
    /// Triggers event AllAssetsLoaded.
    /// </summary>
    public static void AllAssetsLoaded()
    {
        // The null check only skips the call when there are no subscribers; a handler that throws
        // stops the ones after it.
        if (OnAllAssetsLoaded != null)
        {
            OnAllAssetsLoaded();
        }
    }

    /// <summary>
    /// Triggers event OnBattleLoaded.
    /// </summary>
    public static void BattleLoaded()
    {
        if (OnBattleLoaded != null)
        {
            OnBattleLoaded();
        }
    }

    /// <summary>
    /// Triggers event OnBattleStartIn.
    /// </summary>
    public static void BattleStartIn()
    {
        // Listeners of the entry animation start run first, and BattleStartOut then fires straight
        // after, in the same call.
        if (OnBattleStartIn != null)
        {
            OnBattleStartIn();
        }

        // Start-out is raised here synchronously, so nothing waits for the entry animation between
        // the two events.
        BattleStartOut();
    }

    /// <summary>
    /// Triggers event OnBattleStartOut.
    /// </summary>
    public static void BattleStartOut()
    {
        if (OnBattleStartOut != null)
        {
            OnBattleStartOut();
        }
    }

    /// <summary>
    /// Triggers event OnBattleEndIn.
    /// </summary>
    public static void BattleEndIn()
    {
        if (OnBattleEndIn != null)
        {
            OnBattleEndIn();
        }
    }

    /// <summary>
    /// Triggers event OnBattleEndOut.
    /// </summary>
    public static void BattleEndOut()
    {
        if (OnBattleEndOut != null)
        {
            OnBattleEndOut();
        }
    }

    /// <summary>
    /// Triggers event OnBattleUnloaded.
    /// </summary>
    public static void BattleUnloaded()
    {
        if (OnBattleUnloaded != null)
        {
            OnBattleUnloaded();
        }
    }

    /// <summary>
    /// Triggers event BattleResultsReceived.
    /// </summary>
    public static void BattleResultsReceived()
    {
        if (OnBattleResultsReceived != null)
        {
            OnBattleResultsReceived();
        }
    }

    /// <summary>
    /// Triggers event OnRoundStartIn.
    /// </summary>
    public static void RoundStartIn(int AccountRefID)
    {
        if (OnRoundStartIn != null)
        {
            OnRoundStartIn(AccountRefID);
        }
    }

    /// <summary>
    /// Triggers event OnRoundStartOut.
    /// </summary>
    public static void RoundStartOut(int AccountRefID)
    {
        if (OnRoundStartOut != null)
        {
            // Round-start-out listeners run before the turn begins, so they may prepare state that
            // BeginTurn reads.
            OnRoundStartOut(AccountRefID);
        }


        //NOTE: This has to be here, otherwise if player starts in a Round Pending or Round Finalized state sometimes checks will not occur.
        BattleManager.BeginTurn();
        
    }

    /// <summary>
    /// Triggers event OnRoundEndIn.
    /// </summary>
    public static void RoundEndIn(int AccountRefID)
    {
        if (OnRoundEndIn != null)
        {
            OnRoundEndIn(AccountRefID);
        }
    }

    /// <summary>
    /// Triggers event OnRoundEndOut.
    /// </summary>
    public static void RoundEndOut(int AccountRefID)
    {
        if (OnRoundEndOut != null)
        {
            OnRoundEndOut(AccountRefID);
        }
    }

    /// <summary>
    /// Triggers event OnTurnStartIn.
    /// </summary>
    public static void TurnStartIn()
    {
        if (OnTurnStartIn != null)
        {
            OnTurnStartIn();
        }
    }

    /// <summary>
    /// Triggers event OnTurnStartOut.
    /// </summary>
    public static void TurnStartOut()
    {
        if (OnTurnStartOut != null)
        {
            OnTurnStartOut();
        }
    }

    /// <summary>
    /// Triggers event OnTurnEndIn.
    /// </summary>
    public static void TurnEndIn()
    {
        if (OnTurnEndIn != null)
        {
            OnTurnEndIn();
        }
    }

    /// <summary>
    /// Triggers event OnTurnEndOut.
    /// </summary>
    public static void TurnEndOut()
    {
        if (OnTurnEndOut != null)
        {
            OnTurnEndOut();
        }
    }

    /// <summary>
    /// Triggers event OnForfeit
    /// </summary>
    public static void Forfeit()
    {
        if (OnForfeit != null)
        {
            OnForfeit();
        }
    }

    /// <summary>
    /// Triggers event OnPlayerDisconnected
    /// </summary>
    public static void PlayerDisconnected(int accountId) {
        if (OnPlayerDisconnected != null) {
            OnPlayerDisconnected(accountId);
        }
    }
    /// <summary>
    /// Triggers event OnPlayerReconnected
    /// </summary>
    public static void PlayerReconnected(int accountId) {
        if (OnPlayerReconnected != null) {
            OnPlayerReconnected(accountId);
        }
    }

    #endregion

    #region Character Methods

    /// <summary>
    /// Triggers event OnCharacterAddedToTeam
    /// </summary>
    public static void CharacterAddedToTeam(CharacterManager character)
    {
        if (OnCharacterAddedToTeam != null)
        {
            OnCharacterAddedToTeam(character);
        }
    }

    /// <summary>
    /// Triggers event OnCharacterLoaded
    /// </summary>
    public static void CharacterLoaded(CharacterManager character)
    {
        if (OnCharacterLoaded != null)
        {
            OnCharacterLoaded(character);
        }
    }

    /// <summary>
    /// Triggers event OnCharacterUnloaded
    /// </summary>
    public static void CharacterUnloaded(CharacterManager character)
    {
        if (OnCharacterUnloaded != null)
        {
            OnCharacterUnloaded(character);
        }
    }

    /// <summary>
    /// Triggers event OnHordeCharacterLoaded
    /// </summary>
    public static void HordeCharacterLoaded(CharacterManager character)
    {
        if (OnHordeCharacterLoaded != null)
        {
            OnHordeCharacterLoaded(character);
        }
    }

    /// <summary>
    /// Triggers event OnCharacterEncumberanceCheck
    /// </summary>
    public static void CharacterEncumberanceCheck(CharacterManager character, ref bool canAttack)
    {
        if (OnCharacterEncumberanceCheck != null)
        {
            OnCharacterEncumberanceCheck(character, ref canAttack);
        }
    }
    
    /// <summary>
    /// Triggers event OnCharacterDefeated
    /// </summary>
    public static void CharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (OnCharacterDefeated != null)
        {
            OnCharacterDefeated(character, source);
        }
        
    }
    
    /// <summary>
    /// Triggers event OnClientCharacterDefeated
    /// </summary>
    public static void ClientCharacterDefeated(CharacterManager character)
    {
        if (OnClientCharacterDefeated != null)
        {
            OnClientCharacterDefeated(character);
        }
    }

    /// <summary>
    /// Triggers event OnCharacterRevived
    /// </summary>
    public static void CharacterRevived(CharacterManager character)
    {
        if (OnCharacterRevived != null)
        {
            OnCharacterRevived(character);
        }
    }

    /// <summary>
    /// Triggers event OnCharacterReviveRequested
    /// </summary>
    public static void CharacterReviveRequested(CharacterManager target, ref bool cancelApplication)
    {
        if (OnCharacterReviveRequested != null)
        {
            OnCharacterReviveRequested(target, ref cancelApplication);
        }
    }

    /// <summary>
    /// Triggers event OnCharacterHealthModified
    /// </summary>
    public static void CharacterHealthModified(CharacterManager character)
    {
        if (OnCharacterHealthModified != null)
        {
            OnCharacterHealthModified(character);
        }
    }

    /// <summary>
    /// Triggers event OnCharacterPowerModified
    /// </summary>
    public static void CharacterPowerModified(CharacterManager character)
    {
        if (OnCharacterPowerModified != null)
        {
            OnCharacterPowerModified(character);
        }
    }
    /// <summary>
    /// Triggers event OnAbilityCostCheck_Modify, OnAbilityCostCheck_Set
    /// </summary>
    public static void AbilityCostCheck(BattleAbility ability, ref int value)
    {
        // Modify handlers run first and Set handlers run last, so a Set subscriber can override
        // any relative changes with a fixed cost.
        if (OnAbilityCostCheck_Modify != null)
        {
            OnAbilityCostCheck_Modify(ability, ref value);
        }


        // This runs even when no Modify handler is attached; Set sees the unmodified value then.
        if (OnAbilityCostCheck_Set != null)
        {
            OnAbilityCostCheck_Set(ability, ref value);
        }
    }

    #endregion

    #region Ability Effect Methods

    /// <summary>
    /// Triggers event OnAbilityEffectRequestsTarget
    /// </summary>
    public static void AbilityEffectRequestsTarget(BattleAbilityEffect effect, CharacterManager target, ref bool value)
    {
        if (OnAbilityEffectRequestsTarget != null)
        {
            OnAbilityEffectRequestsTarget(effect, target, ref value);
        }
    }

    /// <summary>
    /// Triggers event OnAbilityActivated
    /// </summary>
    public static void AbilityActivated(BattleAbility ability, CharacterManager target, ref bool value)
    {
        // Listeners run before the server request, so a handler may flip value; this method does
        // not read value back, and the request below is sent either way.
        if (OnAbilityActivated != null)
        {
            OnAbilityActivated(ability, target, ref value);
        }

        // A null ability or null AbilityData stops here after the event has already fired, so
        // listeners still hear about it but nothing is sent.
        if(ability == null) {
            return;
        }

        if (ability.AbilityData == null) {
            return;
        }

        // Abilities of this type raise the event locally but are never sent to the server from
        // here.
        if (ability.Type == AbilityTypes.Attton) {
            return;
        }

        // A battle boost is marked consumed on its owning account for every client, but only the
        // owner sends the activation request.
        if (ability.IsBattleBoost) {
            var boostAccount = BattleSystem.CurrentBattle.BattleData.GetAccountModel(ability.TeamId);
            if (boostAccount == null) {
                return;
            }

            boostAccount.BattleBoostConsumed = true;
            if (ability.TeamId == Account.AccountID) {
                // -1 stands in for the source character, since a boost has no casting character;
                // a missing target also becomes -1.
                GameOperations.RequestActivateBattleBoost(-1, target == null ? -1 : target.CachedCharacter.BattleCharacterID, boostAccount.BattleBoostID);
            }
            return;
        }

        // When the active team is a bot no request is sent, even if the ability belongs to the
        // local account.
        if (!BattleManager.Instance.ActiveTeam.IsBot) {            
            if (ability.TeamId == Account.AccountID) {
                if(ability.SourceCharacter == null) {
                    return;
                }

                // Only the local account's own abilities are reported; remote players' abilities
                // arrive from the server instead.
                GameOperations.RequestActivateAbility(ability.SourceCharacter.CachedCharacter.BattleCharacterID, target == null ? -1 : target.CachedCharacter.BattleCharacterID, ability.AbilityData.ID);
            }
        }
    }

    /// <summary>
    /// Triggers event OnAbilityEffectActivated
    /// </summary>
    public static void AbilityEffectActivated(BattleAbilityEffect effect, CharacterManager target, ref bool value)
    {
        if (OnAbilityEffectActivated != null)
        {
            OnAbilityEffectActivated(effect, target, ref value);
        }
    }

    /// <summary>
    /// Triggers event OnAbilityEffectLogicExecuted
    /// </summary>
    public static void AbilityEffectLogicExecuted(BattleAbilityEffect effect, CharacterManager target)
    {
        if (OnAbilityEffectLogicExecuted != null)
        {
            OnAbilityEffectLogicExecuted(effect, target);
        }
    }

    /// <summary>
    /// Triggers event OnAbilityEffectLogicFailed
    /// </summary>
    public static void AbilityEffectLogicFailed(BattleAbilityEffect effect, CharacterManager target)
    {
        if (OnAbilityEffectLogicFailed != null)
        {
            OnAbilityEffectLogicFailed(effect, target);
        }
    }

    /// <summary>
    /// Triggers event OnAbilityEffectComplete
    /// </summary>
    public static void AbilityEffectComplete(BattleAbilityEffect effect, CharacterManager target, bool success)
    {
        if (OnAbilityEffectComplete != null)
        {
            OnAbilityEffectComplete(effect, target, success);
        }
    }

    /// <summary>
    /// Triggers event OnAbilityComplete
    /// </summary>
    public static void AbilityComplete(BattleAbility ability, CharacterManager target, bool success)
    {
        if (OnAbilityComplete != null)
        {
            OnAbilityComplete(ability, target, success);
        }
    }

    /// <summary>
    /// Triggers event OnAbilityEffectExecutionChanceRequest
    /// </summary>
    public static void AbilityEffectExecutionChanceRequest(BattleAbilityEffect effect, CharacterManager target, ref float chance)
    {
        if (OnAbilityEffectExecutionChanceRequest != null)
        {
            OnAbilityEffectExecutionChanceRequest(effect, target, ref chance);
        }
    }

    #endregion

    #region Status Effect Methods

    /// <summary>
    /// Triggers event OnStatusEffectAdded
    /// </summary>
    public static void StatusEffectAdded(BattleStatusEffectModel model, ref bool value)
    {
        if (OnStatusEffectAdded != null)
        {
            OnStatusEffectAdded(model, ref value);
        }
    }

    /// <summary>
    /// Triggers event OnStatusEffectApplied
    /// </summary>
    public static void StatusEffectApplied(StatusEffect effect)
    {
        if (OnStatusEffectApplied != null)
        {
            OnStatusEffectApplied(effect);
        }
    }

    /// <summary>
    /// Triggers event OnStatusEffectRemoved
    /// </summary>
    public static void StatusEffectRemoved(StatusEffect effect)
    {
        if (OnStatusEffectRemoved != null)
        {
            OnStatusEffectRemoved(effect);
        }
    }

    /// <summary>
    /// Triggers event OnStatusEffectUpdated
    /// </summary>
    public static void StatusEffectUpdated(StatusEffect effect)
    {
        if (OnStatusEffectUpdated != null)
        {
            OnStatusEffectUpdated(effect);
        }
    }

    #endregion

    #region Damage Methods

    /// <summary>
    /// Triggers event OnDamageApplied
    /// </summary>
    public static void DamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float value)
    {
        if (OnDamageApplied != null)
        {
            OnDamageApplied(effect, target, damageType, value);
        }
    }

    /// <summary>
    /// Triggers event OnRemoteDamageApplied
    /// </summary>
    public static void RemoteDamageApplied(string source, int sourceLanguageId, CharacterManager target, float value)
    {
        if (OnRemoteDamageApplied != null)
        {
            OnRemoteDamageApplied(source, sourceLanguageId, target, value);
        }
    }
    
    /// <summary>
    /// Triggers event OnDamageAllocation
    /// </summary>
    public static void DamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float value)
    {
        if (OnDamageAllocation != null)
        {
            OnDamageAllocation(effect, target, damageType, ref value);
        }
    }

    /// <summary>
    /// Triggers event OnRemoteDamageAllocation
    /// </summary>
    public static void RemoteDamageAllocation(string source, int sourceLanguageId, CharacterManager target, ref float value)
    {
        if (OnRemoteDamageAllocation != null)
        {
            OnRemoteDamageAllocation(source, sourceLanguageId, target, ref value);
        }
    }

    /// <summary>
    /// Triggers event OnHealApplied
    /// </summary>
    public static void HealApplied(BattleAbilityEffect effect, CharacterManager target, string healType, float value)
    {
        if (OnHealApplied != null)
        {
            OnHealApplied(effect, target, healType, value);
        }
    }

    /// <summary>
    /// Triggers event OnRemoteHealApplied
    /// </summary>
    public static void RemoteHealApplied(string source, int sourceLanguageId, CharacterManager target, float value)
    {
        if (OnRemoteHealApplied != null)
        {
            OnRemoteHealApplied(source, sourceLanguageId, target, value);
        }
    }

    /// <summary>
    /// Triggers event OnHealAllocation
    /// </summary>
    public static void HealAllocation(BattleAbilityEffect effect, CharacterManager target, string healType, ref float value)
    {
        if (OnHealAllocation != null)
        {
            OnHealAllocation(effect, target, healType, ref value);
        }
    }

    /// <summary>
    /// Triggers event OnAPModified
    /// </summary>
    public static void APModified(int AP)
    {
        if (OnAPModified != null)
        {
            OnAPModified(AP);
        }
    }

    /// <summary>
    /// Raised on selection, before anything is sent to the server.
    /// </summary>
    public static void AbilitySelected(BattleAbility ability)
    {
        if(OnAbilitySelected != null)
        {
            OnAbilitySelected(ability);
        }
    }

    /// <summary>
    /// Raised once the player confirms the selected ability.
    /// </summary>
    public static void AbilityConfirmed(BattleAbility ability)
    {
        if (OnAbilityConfirmed != null)
        {
            OnAbilityConfirmed(ability);
        }
    }

    #endregion

    #region Input Methods

    /// <summary>
    /// Triggers event OnCharacterTapped
    /// </summary>
    public static void CharacterTapped(CharacterManager src, ref bool ignore)
    {
        if (OnCharacterTapped != null)
        {
            OnCharacterTapped(src, ref ignore);
        }
    }

    #endregion

    #region Selection Methods

    /// <summary>
    /// Triggers event OnCharacterSelected
    /// </summary>
    public static void CharacterSelected(CharacterManager src)
    {
        if (OnCharacterSelected != null)
        {
            OnCharacterSelected(src);
        }
    }

    /// <summary>
    /// Triggers event OnCasterSelected
    /// </summary>
    public static void CasterSelected(CharacterManager src)
    {
        if (OnCasterSelected != null)
        {
            OnCasterSelected(src);
        }
    }

    /// <summary>
    /// Triggers event OnTargetSelected
    /// </summary>
    public static void TargetSelected(CharacterManager src)
    {
        if (OnTargetSelected != null)
        {
            OnTargetSelected(src);
        }
    }

    #endregion

    #region Animation & Visuals Methods

    /// <summary>
    /// Triggers event OnCharacterArriveBack
    /// </summary>
    public static void CharacterArriveBack(BattleAbility ability)
    {
        if (OnCharacterArriveBack != null)
        {
            OnCharacterArriveBack(ability);
        }
    }

    /// <summary>
    /// Raised at the moment an ability's visuals strike the target.
    /// </summary>
    public static void VisualImpact(BattleAbility ability, CharacterManager target)
    {
        if(OnVisualImpact != null)
        {
            OnVisualImpact(ability, target);
        }
    }

    /// <summary>
    /// Raised when the displayed health should update, which may trail the CharacterHealthModified
    /// event.
    /// </summary>
    public static void VisualHealthModified(CharacterManager character)
    {
        if(OnVisualHealthModified != null)
        {
            OnVisualHealthModified(character);
        }
    }

    /// <summary>
    /// Raised when an ability's animation has finished playing.
    /// </summary>
    public static void AbilityAnimationComplete(BattleAbility ability)
    {
        if(OnAbilityAnimationComplete != null)
        {
            OnAbilityAnimationComplete(ability);
        }
    }

    /// <summary>
    /// Raised when a cinematic version of an ability starts.
    /// </summary>
    public static void CinematicAbilityActivate(BattleAbility ability)
    {
        if(OnCinematicAbilityActivate != null)
        {
            OnCinematicAbilityActivate(ability);
        }
    }

    /// <summary>
    /// sourceId identifies who shows the emote; packageId and emoteId together pick the emote.
    /// </summary>
    public static void DisplayEmote(int sourceId, int packageId, int emoteId) {
        if (OnDisplayEmote != null) {
            OnDisplayEmote(sourceId, packageId, emoteId);
        }
    }
    #endregion

    #region Remote Player Methods
    /// <summary>
    /// Triggers event RemotePlayerEnteredBattle
    /// </summary>
    public static void RemotePlayerEnteredBattle(RemoteAccountStatusModel data)
    {
        if (OnRemotePlayerEnteredBattle != null)
        {
            OnRemotePlayerEnteredBattle(data);
        }
    }

    /// <summary>
    /// Triggers event OnRemotePlayerLeftBattle
    /// </summary>
    public static void RemotePlayerLeftBattle(RemoteAccountStatusModel data)
    {
        if (OnRemotePlayerLeftBattle != null)
        {
            OnRemotePlayerLeftBattle(data);
        }
    }

    /// <summary>
    /// Triggers event OnRemotePlayerDataUpdated
    /// </summary>
    public static void RemotePlayerDataUpdated(RemoteAccountStatusModel data)
    {
        if (OnRemotePlayerDataUpdated != null)
        {
            OnRemotePlayerDataUpdated(data);
        }
    }

    /// <summary>
    /// Triggers event OnRemoteHordeCharacterDefeated
    /// </summary>
    public static void RemoteHordeCharacterDefeated(HordeCharacterDefeatedModel data)
    {
        if (OnRemoteHordeCharacterDefeated != null)
        {
            OnRemoteHordeCharacterDefeated(data);
        }
    }

    #endregion

    #region Cinematic Methods

    /// <summary>
    /// Triggers event OnCustomCinematicEvent
    /// </summary>
    public static void CustomCinematicEvent(string eventName, CharacterManager source, CharacterManager target)
    {
        if (OnCustomCinematicEvent != null)
        {
            OnCustomCinematicEvent(eventName, source, target);
        }
    }

    #endregion

    #region Misc Methods

    /// <summary>
    /// Trigers event OnCharactersRepositioned
    /// </summary>
    public static void CharactersRepositioned()
    {
        if (OnCharactersRepositioned != null)
        {
            OnCharactersRepositioned();
        }
    }

	/// <summary>
    /// OnAnimationPlayed(AnimName, source, AnimStateInfo);
    /// </summary>
    public static void AnimationPlayed(string AnimName, CharacterManager source, AnimatorStateInfo AnimStateInfo)
    {
        if (OnAnimationPlayed != null)
        {
            OnAnimationPlayed(AnimName, source, AnimStateInfo);
        }
    }

    #endregion
    #endregion
}
