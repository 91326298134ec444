/*
 * Reuses the inherited passive-damage effect and, after base Init runs, sets its effectToAdd field
 * to "Exposed".
 */
using UnityEngine;

public class BattleAbilityEffect_ExposedDmg : BattleAbilityEffect_PassiveDmgEffect
{
    public BattleAbilityEffect_ExposedDmg()
    {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        effectToAdd = "Exposed";
    }
}
