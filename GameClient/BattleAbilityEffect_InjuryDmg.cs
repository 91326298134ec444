/*
 * Reuses the inherited passive-damage effect and, after base Init, sets its effectToAdd field to
 * "Wounded".
 */
using UnityEngine;

public class BattleAbilityEffect_InjuryDmg : BattleAbilityEffect_PassiveDmgEffect
{
    public BattleAbilityEffect_InjuryDmg()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        effectToAdd = "Wounded";
    }
}
