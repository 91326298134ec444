/*
 * Spreads an Abi_PassivePowerBoost buff from the source character to its team while the source is
 * alive and not knocked back. Init activates at once, and OnCharacterLoaded activates for each
 * newly loaded teammate. Knockback landing on the source strips the boosts tied to the source, and
 * knockback being removed reactivates for each teammate. ExecuteLogic applies the buff to a given
 * target, and Remove unsubscribes and strips the boosts unless the source is dead.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

/// <summary>
/// Expects EffectType to be of type Buff_Defend (TargetType.ThirdParty)
/// </summary>
public class BattleAbilityEffect_PassivePowerBoost : BattleAbilityEffect
{
    #region Main Methods

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
        BattleEvents.OnStatusEffectApplied += OnStatusEffectApplied;
        BattleEvents.OnStatusEffectRemoved += OnStatusEffectRemoved;

        if (SourceCharacter == null)
            return;

        if (SourceCharacter.CachedCharacter.IsDead)
            return;

        Activate(null);
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
        BattleEvents.OnStatusEffectApplied -= OnStatusEffectApplied;
        BattleEvents.OnStatusEffectRemoved -= OnStatusEffectRemoved;

        if (SourceCharacter == null)
            return;

        if (SourceCharacter.CachedCharacter.IsDead)
            return;

        foreach (CharacterManager character in BattleManager.Instance.CharacterManagers)
        {
            if (character == null)
                continue;

            // SourceCharacter is passed along with the type so that the removal is tied to this
            // source.
            character.RemoveAllEffectsByType(EffectTypes.Abi_PassivePowerBoost, SourceCharacter);
        }
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        if (target == null)
            return;

        // Potency is the receiver's own Power times Multiplier, so Power 40 with Multiplier 0.25
        // gives 10, while the value passed here is 1.
        target.ApplyEffect(this, EffectTypes.Abi_PassivePowerBoost, (int)BackEnd.BELocalizedResponses.SEApplied_PassivePowerBoost, 1, target.CachedCharacter.Power * Multiplier, false, false, true, string.Empty, string.Empty);
    }
    #endregion

    #region Effect Handlers

    private void OnStatusEffectApplied(StatusEffect effect)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != effect.TargetCharacter)
            return;

        // Knockback on the source suspends the aura, and the boosts tied to the source are taken
        // off every character.
        if (effect.Data.Type == EffectTypes.Aux_Knockback)
        {
            foreach (CharacterManager character in BattleManager.Instance.CharacterManagers)
            {
                if (character == null)
                    continue;

                character.RemoveAllEffectsByType(EffectTypes.Abi_PassivePowerBoost, SourceCharacter);
            }
        }
    }

    private void OnStatusEffectRemoved(StatusEffect effect)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != effect.TargetCharacter)
            return;

        if (effect.Data.Type == EffectTypes.Aux_Knockback)
        {
            foreach (CharacterManager character in BattleManager.Instance.CharacterManagers)
            {
                if (character == null)
                    continue;

                // Teammates include the source itself, since its TeamId matches its own.
                if (character.TeamId != SourceCharacter.TeamId)
                    continue;

                Activate(character);
            }
        }
    }

    private void OnCharacterLoaded(CharacterManager source)
    {
        if (SourceCharacter == null)
            return;

        // The loaded character is dereferenced directly, so the event must not carry null.
        if (SourceCharacter.TeamId != source.TeamId)
            return;

        if (SourceCharacter.CachedCharacter.IsDead)
            return;

        Activate(source);
    }
    #endregion
}
