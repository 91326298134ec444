/*
 * Sets the inherited bonus-damage effect to target Poison and turns on usePotency after base Init.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
public class BattleAbilityEffect_Infect : BattleAbilityEffect_DealMoreDamageToEffectType {
    public BattleAbilityEffect_Infect() {

    }

    public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);
        effectToDamage = EffectTypes.Poison;
        usePotency = true;
    }
}
