/*
 * Boosts its own ability's damage against Insect or Plant targets by hooking the BattleManager's
 * targeted damage allocation, which passes the amount by reference so handlers can change it.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_Sunbeam : BattleAbilityEffect
{
    public BattleAbilityEffect_Sunbeam() : base() { }
    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);

        bm.OnTargetedDamageAllocation += this.OnTargetedDamageAllocation;
    }
    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float amount)
    {
        if (targ.CachedCharacter.GetBaseCharacter().CharacterRace == CharacterRaces.Insect ||
            targ.CachedCharacter.GetBaseCharacter().CharacterRace == CharacterRaces.Plant)
        {
            // The event fires for every ability, so only allocations from the owning ability are
            // scaled; for example, 100 damage with Multiplier 1.5 becomes 150.
            if (ability == AbilityRef)
            {
                amount *= AbilityEffectRef.Multiplier;
            }
        }
    }
    public void OnDestroy()
    {
        bm.OnTargetedDamageAllocation -= this.OnTargetedDamageAllocation;
    }
}
