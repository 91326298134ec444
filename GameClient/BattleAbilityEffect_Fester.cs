/*
 * Configures the inherited status-effect conversion. After base Init, SlowCNS is the effect to
 * convert, "Poison" is the target, and RemoveOldEffect is turned on.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Fester : BattleAbilityEffect_ConvertToOtherSE
{
    public BattleAbilityEffect_Fester()
    {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        convertTo = "Poison";
        effectToConvert = EffectTypes.SlowCNS;
        RemoveOldEffect = true;
    }
}
