/*
 * Boosts damage dealt by the source character's effects in proportion to the target's negative
 * status effects. Any non-item ability the source activates calls Activate, and ExecuteLogic sets
 * the inherited happened flag. OnDamageAllocation scales damage only while that flag is set, and
 * OnAbilityComplete clears it when this ability, or another ability of the source, finishes. All
 * three handlers live from Init to Remove.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

/// <summary>
/// Expects TargetType to be ThirdParty
/// </summary>
public class BattleAbilityEffect_NegStatusDamageMultiplier : BattleAbilityEffect
{
    #region Main Methods

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityActivated += OnAbilityActivated;
        BattleEvents.OnAbilityComplete += OnAbilityComplete;
        BattleEvents.OnDamageAllocation += OnDamageAllocation;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityActivated -= OnAbilityActivated;
        BattleEvents.OnAbilityComplete -= OnAbilityComplete;
        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        happened = true;
    }

    #endregion

    #region Effect Handlers

    private void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
    {
        if (ability == null)
            return;

        if (ability.Type == AbilityTypes.Item)
            return;

        if (SourceCharacter == null)
            return;

        if (SourceCharacter != ability.SourceCharacter)
            return;

        Activate(null);
    }

    private void OnAbilityComplete(BattleAbility ability, CharacterManager target, bool success)
    {
        if (ability == null)
            return;

        // The handler proceeds when the completed ability is this effect's own or was used by the
        // same source, so the flag is cleared at the end of the source's action.
        if (SourceAbility != ability && SourceCharacter != ability.SourceCharacter)
            return;

        // happened is set by ExecuteLogic and reset here when the source's ability completes.
        if (happened == false)
            return;

        happened = false;
    }

    private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
    {
        if (effect == null)
            return;

        if (SourceCharacter == null)
            return;

        // Only damage from effects belonging to the same source character is scaled, whichever
        // target it hits.
        if (SourceCharacter != effect.SourceCharacter)
            return;

        if (target == null)
            return;

        if (happened == false)
            return;

        float negStatusEffectsOnTarget = 0.0f;

        foreach (BattleStatusEffectModel se in target.CachedCharacter.StatusEffects)
        {
            if (se.IsNegative == false)
                continue;

            ++negStatusEffectsOnTarget;
        }

        // The bonus is a fraction of current damage per negative status: 100 damage, Multiplier
        // 0.1 and three negatives give 100 + 100 × 0.3 = 130.
        damage += (damage * (Multiplier * negStatusEffectsOnTarget));
    }
    #endregion
}
