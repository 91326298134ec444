/*
 * Deals plain damage with a single chance roll for the whole activation. On success, each living
 * cached target takes Offense times the multiplier. AffectTarget reads the same cachedRand, so it
 * must run after PerformLogic. On a hit it looks up queued health changes; on a miss it shows
 * "Miss!" over every cached target.
 */
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class BattleAbilityEffect_Damage : BattleAbilityEffect
{

    public BattleAbilityEffect_Damage()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
    }

    public override void PerformLogic(CharacterManager src, BattleAbility ability)
    {
        base.PerformLogic(src, ability);
        if (Source == src && AbilityRef == ability && !Source.isDead)
        {
            // One roll covers all targets, so either every target is hit or none is.
            cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
            if (BattleManager.NoChance)
                cachedRand = -1.0f;
            if (cachedRand <= _Chance)
            {
                foreach (CharacterManager targ in cachedTargets)
                {
                    if (!targ.isDead)
                    {
                        // For example, Offense 20 and multiplier 1.5 give each living target 30
                        // damage.
                        targ.ApplyDamage(Source, AbilityRef, (Source.Offense * _Multiplier));
                    }
                }
            }
        }
    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability)
    {
        base.AffectTarget(src, ability);
        if (Source == src && AbilityRef == ability)
        {
            if (cachedRand <= _Chance)
            {
                // The lookup runs once per cached target, dead ones included, and each pass uses
                // the same last arrayPos index.
                for (int i = 0; i < cachedTargets.Count; i++)
                {
                    if (AbilityRef.arrayPos.Count > 0)
                    {
                        int index = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                        BattleManager.FindHealthChange(index);
                    }
                }
            }
            else
            {
                foreach (CharacterManager targ in cachedTargets)
                {
					BattleText.FloatingText(targ, "Miss!", Color.white, 0f);
                }
            }
        }
    }
}
