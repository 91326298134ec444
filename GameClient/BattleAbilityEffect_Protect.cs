/*
 * Cuts damage allocated to the source character by a fraction given by Multiplier, unless the
 * source is under Aux_Knockback.
 */
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

/// <summary>
/// Expects TargetType to be ThirdParty
/// </summary>
public class BattleAbilityEffect_Protect : BattleAbilityEffect
{
    #region Main Methods

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnDamageAllocation += OnDamageAllocation;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Reacts to every damage allocation on the source, regardless of which effect deals it.
    /// </summary>
    private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float value)
    {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != target)
            return;

        if (SourceCharacter.HasStatusEffect(EffectTypes.Aux_Knockback))
            return;

        // 200 damage with Multiplier 0.3 becomes 140, and a Multiplier above 1 clamps the damage
        // to zero rather than healing.
        value = Mathf.Max(0.0f, value - value * Multiplier);
    }
    #endregion
}
