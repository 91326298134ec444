/*
 * Sets Transmogrify as the effect name for the inherited passive-damage handling; when and to whom
 * it is added is left to the base class.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

/// <summary>
/// Adds Transmogrify through the base passive damage logic.
/// </summary>
public class BattleAbilityEffect_Transmogrify : BattleAbilityEffect_PassiveDmgEffect
{
    public BattleAbilityEffect_Transmogrify() : base()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);

        // Assigned after base.Init, so this name holds whatever base.Init may have set.
        this.effectToAdd = "Transmogrify"; 
    }
}
