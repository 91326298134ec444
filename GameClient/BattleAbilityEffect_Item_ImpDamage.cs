/*
 * Multiplies the wielder's outgoing damage against Infernal-race targets during a single action.
 * Activating any non-Headquarters ability of the source character calls Activate, and ExecuteLogic
 * sets happened. OnDamageAllocation scales damage from that character's effects while the flag is
 * set and the target's base race is Infernal. OnAbilityComplete clears the flag.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Item_ImpDamage : BattleAbilityEffect
{
    public BattleAbilityEffect_Item_ImpDamage()
    {
    }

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

    private void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
    {
        if (ability == null)
        {
            return;
        }

        if (ability.Type == AbilityTypes.Headquarters)
        {
            return;
        }

        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != ability.SourceCharacter)
        {
            return;
        }

        // No target is passed here; the target is checked later, in OnDamageAllocation.
        Activate(null, true, false);
    }

    private void OnAbilityComplete(BattleAbility ability, CharacterManager target, bool success)
    {
        if (ability == null)
        {
            return;
        }

        // The return needs both tests to fail, so either this effect's own ability or any ability
        // by the wielder completing disarms the bonus.
        if (SourceAbility != ability && SourceCharacter != ability.SourceCharacter)
        {
            return;
        }

        // Disarms when the owning ability or the wielder's ability completes, so the bonus is limited to a single action.
        happened = false;
    }

    private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
    {
        if (effect == null)
        {
            return;
        }

        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != effect.SourceCharacter)
        {
            return;
        }

        if (target == null)
        {
            return;
        }

        // Race is read from the base character data.
        if (target.CachedCharacter.GetBaseCharacter().CharacterRace != CharacterRaces.Infernal)
        {
            return;
        }

        // Damage from the wielder outside an armed action passes through unchanged.
        if (!happened)
        {
            return;
        }

        // With Multiplier 0.25, 80 damage becomes 80 * 1.25 = 100.
        damage = damage * (Multiplier + 1f);
    }
}
