/*
 * Multiplies the wielder's outgoing damage against stunned targets during a single action.
 * Activating any non-Headquarters ability of the source character calls Activate, and ExecuteLogic
 * sets happened. OnDamageAllocation then scales damage from that character's effects while
 * happened is true and the target has a Stun status. OnAbilityComplete clears the flag. The three
 * subscriptions made in Init are undone in Remove, so the handlers stop firing once the effect is
 * removed.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Item_DamageStunned : BattleAbilityEffect
{
    public BattleAbilityEffect_Item_DamageStunned()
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

        // Headquarters abilities are skipped, so they never arm the bonus.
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

        Activate(null, true, false);
    }

    private void OnAbilityComplete(BattleAbility ability, CharacterManager target, bool success)
    {
        if (ability == null)
        {
            return;
        }

        // The method returns only when both tests fail. The completion of this effect's own
        // ability, or of any ability by the wielder, is enough to disarm.
        if (SourceAbility != ability && SourceCharacter != ability.SourceCharacter)
        {
            return;
        }

        // Disarms once the owning ability or the wielder's ability finishes, so the bonus never carries into later actions.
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

        if (!target.HasStatusEffect(EffectTypes.Stun))
        {
            return;
        }

        if (!happened)
        {
            return;
        }

        // Multiplier is a bonus fraction added to 1. With Multiplier 0.5, 100 damage becomes 100 *
        // 1.5 = 150. A Multiplier of 0 leaves damage unchanged.
        damage = damage * (Multiplier + 1f);
    }
}
