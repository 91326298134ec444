/*
 * Keeps the inherited passive damage behaviour and only sets effectToAdd to "Weaken" once the base
 * Init has run.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_WeakenDmg : BattleAbilityEffect_PassiveDmgEffect
{
    public BattleAbilityEffect_WeakenDmg() : base()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);

        this.effectToAdd = "Weaken";
    }
}
