/*
 * Adds a flat Multiplier to the execution chance of the ability effect whose EffectId equals
 * BaseValue whenever the target is under Neg_Stun. It does this for as long as the effect sits
 * between Init and Remove.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class BattleAbilityEffect_ModChanceIfStunned : BattleAbilityEffect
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

        if (target.HasStatusEffect(EffectTypes.Neg_Stun) == false)
            return;

        // The log is written before the change, so it reports both the old and new values, for
        // example from 20 to 45 with Multiplier 25.
        Debug.LogFormat("Target Stunned! Increasing Chance from [{0}] to [{1}]", chance, chance + Multiplier);

        chance += Multiplier;
    }
    #endregion
}
