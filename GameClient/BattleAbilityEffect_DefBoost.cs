/*
 * Raises the source's Defense once, when the battle starts. The raise is the multiplier minus one,
 * times the base defense for the character's level and evolution. It is written to the cached
 * character and then copied to the live Defense.
 */
using System;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_DefBoost : BattleAbilityEffect
{
    public BattleAbilityEffect_DefBoost()
    {
    }



    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        bm.OnBattleStartOut += new System.Action(OnBattleStartOut);
    }

    public void OnBattleStartOut()
    {
        float def = BattleCharacterModelExtensions.GetBaseCharacter(Source.CachedCharacter).GetDefense(Source.CachedCharacter.Level, Source.CachedCharacter.Evolution);
        // For example, a multiplier of 1.2 and a base defense of 50 give a boost of 10; a
        // multiplier below 1 lowers Defense instead.
        float boost = ((_Multiplier - 1.0f) * def);
        Source.CachedCharacter.Defense += boost;
        Source.Defense = Source.CachedCharacter.Defense;
        // The handler unsubscribes itself, so the boost is applied only once.
        bm.OnBattleStartOut -= new System.Action(OnBattleStartOut);
    }
}
