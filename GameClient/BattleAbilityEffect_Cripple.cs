/*
 * Sets up the conversion base so that a target's Sprain status produces a Slow status. The Sprain
 * stays on the target because RemoveOldEffect is false.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Cripple : BattleAbilityEffect_ConvertToOtherSE
{

    public BattleAbilityEffect_Cripple()
    {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        convertTo = "Slow";
        effectToConvert = EffectTypes.Sprain;
        RemoveOldEffect = false;
    }
}
