/*
 * Keeps an Abi_Magnetism effect on the source character that grows stronger as fewer enemy
 * accounts are connected. Init, OnCharacterLoaded for the source, each turn-start event and each
 * remote account update all call the inherited Activate while the source is present; the last two
 * also require the source to be alive. ExecuteLogic recounts enemies from
 * BattleManager.RemoteAccountData each time, and Remove unsubscribes and strips the effect.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class BattleAbilityEffect_Magnetism : BattleAbilityEffect
{
    #region Main Methods

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnRemotePlayerDataUpdated += OnRemoteAccountDataUpdated;
        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
        BattleEvents.OnTurnStartOut += OnTurnStartOut;

        if (SourceCharacter == null)
            return;

        Activate(null, true);
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnRemotePlayerDataUpdated -= OnRemoteAccountDataUpdated;
        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
        BattleEvents.OnTurnStartOut -= OnTurnStartOut;

        if (SourceCharacter == null)
            return;

        SourceCharacter.RemoveAllEffectsByType(EffectTypes.Abi_Magnetism);
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        if (SourceCharacter == null)
            return;

        if (BattleManager.RemoteAccountData == null)
            return;

        // The count starts at BaseValue and drops by one per connected account in another
        // alliance. For example, BaseValue 3 with two connected enemies leaves 1.
        int enemies = (int)BaseValue;

        foreach (RemoteAccountStatusModel remoteData in BattleManager.RemoteAccountData.Values)
        {
            if (remoteData.IsConnected == false)
                continue;

            // Accounts sharing the source's AllyId are allies and are not counted.
            if (remoteData.AccountData.AllyId == SourceCharacter.CachedAccount.AllyId)
                continue;

            --enemies;
        }

        // Once as many enemies are connected as BaseValue, or more, the effect is removed instead
        // of reapplied.
        if (enemies <= 0)
        {
            SourceCharacter.RemoveAllEffectsByType(EffectTypes.Abi_Magnetism);
            return;
        }

        // Both value and potency scale with the remaining count: with 1 left, the value is 1 and
        // the potency is Multiplier × 1.
        SourceCharacter.ApplyEffect(this, EffectTypes.Abi_Magnetism, (int)BackEnd.BELocalizedResponses.SEApplied_Magnetism, enemies, Multiplier * enemies, false, false, true, string.Empty, string.Empty);
    }

    #endregion

    #region Effect Handlers

    private void OnCharacterLoaded(CharacterManager character)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != character)
            return;

        Activate(null, true);
    }

    private void OnRemoteAccountDataUpdated(RemoteAccountStatusModel data)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter.CachedCharacter.IsDead)
            return;

        // Unlike the other triggers, this one passes the source character itself to Activate.
        Activate(SourceCharacter, true);
    }

    private void OnTurnStartOut()
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter.CachedCharacter.IsDead)
            return;

        Activate(null, true);
    }
    #endregion
}
