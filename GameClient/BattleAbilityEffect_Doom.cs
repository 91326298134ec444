/*
 * Uses the base that applies a status on damage taken, and after the base Init sets that status
 * name to "Doom".
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_Doom : BattleAbilityEffect_ApplyEffectOnDmgTaken
{

    public BattleAbilityEffect_Doom()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        effectToApply = "Doom";
    }

}
