/*
 * Increases the damage the owner deals to targets that carry BurnDamage, but only while the
 * happened flag is set. Activating one of the owner's non-Self abilities calls Activate, and
 * ExecuteLogic sets the flag. The flag is cleared when this effect's SourceAbility completes or
 * when any ability owned by the owner completes. While the flag is set, OnDamageAllocation scales
 * matching damage through its ref parameter.
 */
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// This effect makes the character's abilities deal more damage to targets that suffer from burn damage.
/// </summary>
public class BattleAbilityEffect_Item_DamagePoisoned : BattleAbilityEffect
{

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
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

    /// <summary>
    /// The bonus window opens when the owner activates a non-self ability. It closes when this
    /// effect's own SourceAbility or the owner's ability completes.
    /// </summary>
    void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
    {
        if (ability == null)
            return;

        if (ability.Type == AbilityTypes.Self)
            return;

        if (SourceCharacter == null)
            return;

        if (SourceCharacter != ability.SourceCharacter)
            return;

        Activate(null);
    }

    void OnAbilityComplete(BattleAbility ability, CharacterManager target, bool success)
    {
        if (ability == null)
            return;

        // Either match resets the flag; an ability that completes for another character leaves it
        // untouched.
        if (SourceAbility != ability && SourceCharacter != ability.SourceCharacter)
            return;

        happened = false;
    }

    void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
    {
        if (effect == null)
            return;

        if (SourceCharacter == null)
            return;

        if (SourceCharacter != effect.SourceCharacter)
            return;

        if (target == null)
            return;

        // Only targets that already carry a BurnDamage status get the bonus.
        if(!target.HasStatusEffect(EffectTypes.BurnDamage))
            return;

        if (!happened)
            return;
        // Multiplier is added on top of the full hit: a Multiplier of 0.5 turns 100 damage into
        // 150.
        damage = damage*(Multiplier + 1);
    }
}
