/*
 * Adds a flat Multiplier to the execution chance of the ability effect whose EffectId matches
 * BaseValue when the target has a Damage_ActionIncrement status effect. The handler is subscribed
 * in Init and removed in Remove.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class BattleAbilityEffect_ModChanceIfSlowed : BattleAbilityEffect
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

        // Only the presence of the status is tested, so the bonus does not grow with the number or
        // strength of such statuses.
        if (target.HasStatusEffect(EffectTypes.Damage_ActionIncrement) == false)
            return;

        chance += Multiplier;
    }
    #endregion
}
