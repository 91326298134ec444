/*
 * Reuses the inherited apply-effect logic and, after base Init, sets effectToApply to
 * "GuardianTarget".
 */
using UnityEngine;

public class BattleAbilityEffect_GuardianTarget : BattleAbilityEffect_ApplyEffect
{
    public BattleAbilityEffect_GuardianTarget()
    {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        effectToApply = "GuardianTarget";
    }
}
