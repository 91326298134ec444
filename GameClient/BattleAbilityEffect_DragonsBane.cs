/*
 * Multiplies the damage of this effect's ability when the target's base character is of the Dragon
 * race. It changes the amount by reference during damage allocation and makes no chance roll.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_DragonsBane : BattleAbilityEffect
{
    public BattleAbilityEffect_DragonsBane()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnTargetedDamageAllocation += new BattleManager.TargetedAbilityWithValueRefDelegate(OnTargetedDamageAllocation);
    }

    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float amount)
    {
        // Attack damage is multiplied if target is Dragon
        if (targ.CachedCharacter.GetBaseCharacter().CharacterRace == CharacterRaces.Dragon && ability == AbilityRef)
        {
            amount = (amount * AbilityEffectRef.Multiplier);
        }
    }

    public void OnDestroy()
    {
        bm.OnTargetedDamageAllocation -= new BattleManager.TargetedAbilityWithValueRefDelegate(OnTargetedDamageAllocation);
    }
}
