/*
 * Uses the apply-effect base unchanged, except that after the base Init it sets the status name to
 * apply to "Damnation".
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Damnation : BattleAbilityEffect_ApplyEffect
{
    public BattleAbilityEffect_Damnation()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        effectToApply = "Damnation";
    }
}
