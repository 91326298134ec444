/*
 * Gives the Source a chance, each time it activates a targeted ability, to put Exposed on itself.
 * In exchange, its damage and heal allocations are scaled by _Multiplier. The activation handler
 * sets the happened flag, and the two allocation handlers read it.
 */
using UnityEngine;

public class BattleAbilityEffect_Haymaker : BattleAbilityEffect
{
    public BattleAbilityEffect_Haymaker()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
        bm.OnTargetedHealAllocation += OnTargetedHealAllocation;
    }

    /// <summary>
    /// happened is reset before every roll, so a failed roll turns off scaling left over from an
    /// earlier success.
    /// </summary>
    public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability)
    {
        if (Source == src)
        {
            cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
            happened = false;
            if (cachedRand <= _Chance)
            {
                // The scaling holds for this source's hits until its next roll.
                happened = true;
                Source.ApplyEffect(Source, this, AbilityRef, "Exposed");
            }
        }
    }

    /// <summary>
    /// With damage 40 and _Multiplier 1.5, the allocated damage becomes 60.
    /// </summary>
    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float damage)
    {
        if (Source == src)
        {
            if (happened)
            {
                damage = damage * _Multiplier;
            }
        }
    }

    /// <summary>
    /// Heals from the Source are scaled the same way as its damage while happened is set.
    /// </summary>
    public void OnTargetedHealAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float heal)
    {
        if (Source == src)
        {
            if (happened)
            {
                heal = heal * _Multiplier;
            }
        }
    }

    public void OnDestroy()
    {
        bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
        bm.OnTargetedHealAllocation -= OnTargetedHealAllocation;
    }
}
