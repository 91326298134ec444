/*
 * Boosts damage the wielder deals to Construct targets while one of the wielder's own
 * non-Headquarters abilities is under way. Init subscribes three battle-event handlers and Remove
 * unsubscribes them. OnAbilityActivated calls Activate, ExecuteLogic sets the shared happened
 * flag, OnDamageAllocation scales damage only while that flag is set, and OnAbilityComplete clears
 * it.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Raises the wielder's damage against Construct targets, but only during the wielder's own
/// non-Headquarters abilities.
/// </summary>
public class BattleAbilityEffect_Item_RobotDamage : BattleAbilityEffect
{

    public BattleAbilityEffect_Item_RobotDamage()
    {
    }

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        // Each subscription needs a matching removal in Remove, or the handlers keep running after
        // the effect is gone.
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

        // This is the flag OnDamageAllocation checks before scaling damage.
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

        // Arms the bonus for the current ability; OnAbilityComplete disarms it.
        Activate(null, true, false);
    }

    private void OnAbilityComplete(BattleAbility ability, CharacterManager target, bool success)
    {
        if (ability == null || SourceCharacter == null)
        {
            return;
        }

        // Completion of any ability whose source character is the wielder clears the flag, while
        // abilities of other characters leave it set.
        if (SourceCharacter != ability.SourceCharacter)
        {
            return;
        }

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

        // Only damage from effects whose source character is the wielder is scaled.
        if (SourceCharacter != effect.SourceCharacter)
        {
            return;
        }

        if (target == null)
        {
            return;
        }

        // Only Construct targets receive the bonus.
        if (target.CachedCharacter.GetBaseCharacter().CharacterRace != CharacterRaces.Construct)
        {
            return;
        }

        // Skips scaling unless the flag was set and no completed ability of the wielder has
        // cleared it since.
        if (!happened)
        {
            return;
        }

        // With Multiplier 1, damage is doubled.
        damage = damage * (Multiplier + 1f);
    }
}
