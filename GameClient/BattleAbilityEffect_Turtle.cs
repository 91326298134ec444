/*
 * Reuses the inherited damage-taken behaviour unchanged, only naming "Shield" as its effectToApply
 * after the base Init has run.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_Turtle : BattleAbilityEffect_ApplyEffectOnDmgTakenCurrentOffense
{
    public BattleAbilityEffect_Turtle() : base() { }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);

        this.effectToApply = "Shield";
    }
}
