/*
 * Adds to the execution chance of the ability effect whose EffectId equals BaseValue, by
 * Multiplier for each negative status effect on the target. The handler is wired in Init and
 * unwired in Remove.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using UnityEngine.UI;

public class BattleAbilityEffect_ModChanceBasedOnTargetsNegativeSE : BattleAbilityEffect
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

        // BaseValue is read here as an effect id, not a magnitude, so only requests for that one
        // effect are changed.
        if (effect.EffectId != (int)BaseValue)
            return;

        if (target == null)
            return;

        float negStatusEffectsOnTarget = 0.0f;

        foreach (BattleStatusEffectModel se in target.CachedCharacter.StatusEffects)
        {
            if (se.IsNegative == false)
                continue;

            ++negStatusEffectsOnTarget;
        }

        // With Multiplier 5 and three negative effects, the chance rises by 15; a target with none
        // leaves it unchanged.
        chance += Multiplier * negStatusEffectsOnTarget;
    }
    #endregion
}
