/*
 * Changes, by reference and before it is applied, the damage that the source deals to a target
 * carrying effectToDamage. If the chance roll passes, usePotency decides how. When it is set, the
 * potency of each matching status times the data multiplier is added. Otherwise the whole amount
 * is multiplied by the data multiplier.
 */
using System;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_DealMoreDamageToEffectType : BattleAbilityEffect
{

    protected EffectTypes effectToDamage;
    protected bool usePotency;

    public BattleAbilityEffect_DealMoreDamageToEffectType()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnTargetedDamageAllocation += new BattleManager.TargetedAbilityWithValueRefDelegate(OnTargetedDamageAllocation);
    }

    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float amount)
    {
        if (targ == null)
            return;
        if (src == null)
            return;
        if (src != Source)
            return;

        // The roll runs for every damage the source deals, whether or not the target has the
        // status. The strict < means a chance of 0 never fires.
        cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
        if (BattleManager.NoChance)
            cachedRand = -1.0f;
        if (cachedRand < _Chance && targ.HasStatusEffect(effectToDamage))
        {
            if (usePotency)
            {
                // Every matching status adds to the amount. For example, statuses with potency 4
                // and 6 and a multiplier of 0.5 add 5.
                foreach (StatusEffect se in targ.ActiveEffects)
                {
                    if (se.Type == effectToDamage)
                    {
                        amount = amount + (se.Potency * AbilityEffectRef.Multiplier);
                    }
                }

            }
            else
            {
                // For example, 40 damage and a multiplier of 1.5 give 60.
                amount = (amount * AbilityEffectRef.Multiplier);
            }
        }
    }

    public void OnDestroy()
    {
        bm.OnTargetedDamageAllocation -= new BattleManager.TargetedAbilityWithValueRefDelegate(OnTargetedDamageAllocation);
    }
}
