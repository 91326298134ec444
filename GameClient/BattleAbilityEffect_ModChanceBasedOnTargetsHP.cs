/*
 * Raises the execution chance of one other ability effect, chosen by matching its EffectId to
 * BaseValue, in proportion to how much health the target has lost.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_ModChanceBasedOnTargetsHP : BattleAbilityEffect
{
    #region Main Methods

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityEffectExecutionChanceRequest += OnAbilityEffectExecutionChanceRequest;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityEffectExecutionChanceRequest -= OnAbilityEffectExecutionChanceRequest;
    }
    #endregion

    #region Event Handlers

    private void OnAbilityEffectExecutionChanceRequest(BattleAbilityEffect effect, CharacterManager target, ref float chance)
    {
        if (effect == null)
            return;

        if (effect.EffectId != (int)BaseValue)
            return;

        if (target == null)
            return;

        // Missing health is converted to percent points and scaled by Multiplier. A target at a
        // 0.25 health ratio with Multiplier 0.5 adds 0.5 × 75 = 37.5, while a full-health target
        // adds nothing.
        chance += Multiplier * ((1.0f - target.CachedCharacter.CurrentHealthRatio) * 100.0f);
    }
    #endregion
}
