/*
 * Adds a flat Multiplier to the execution chance of the ability effect whose EffectId equals
 * BaseValue. This happens only when the target's health ratio is at or below the threshold held in
 * EffectData.Chance.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_ModChanceIfHPAtThreshold : BattleAbilityEffect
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

        // The comparison is inclusive: with a threshold of 0.3, a ratio of exactly 0.3 still
        // qualifies, while 0.31 does not.
        if (target.CachedCharacter.CurrentHealthRatio > EffectData.Chance)
            return;

        chance += Multiplier;
    }
    #endregion
}
