/*
 * Deals damage only to targets of one race, which Init sets to Machine after the base Init.
 * PerformLogic makes one chance roll of its own, after the base's logic, and on success damages
 * each living Machine target for Offense times the multiplier. AffectTarget looks up health
 * changes for every cached target, and if happened is set it also runs statuses of this effect's
 * type.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleAbilityEffect_EMP : BattleAbilityEffect_ApplyEffectRace
{

    public BattleAbilityEffect_EMP()
    {
    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(src, ability, abilityEffect);
        Race = CharacterRaces.Machine;
    }

    public override void PerformLogic(CharacterManager src, BattleAbility ability)
    {
        base.PerformLogic(src, ability);
        if (Source == src && AbilityRef == ability && !Source.isDead)
        {
            // This roll overwrites any cachedRand the base left, and NoChance forces it to -1,
            // which passes any chance.
            cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
            if (BattleManager.NoChance)
                cachedRand = -1.0f;
            if (cachedRand <= _Chance)
            {
                foreach (CharacterManager targ in cachedTargets)
                {
                    // Targets of other races are skipped, so their damage stays at zero.
                    if (!targ.isDead && targ.CachedCharacter.GetBaseCharacter().CharacterRace == Race)
                    {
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
            foreach (CharacterManager targ in cachedTargets)
            {
                // This lookup runs whatever the roll gave and whatever the target's race.
                if (AbilityRef.arrayPos.Count > 0)
                {
                    int index = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
                    BattleManager.FindHealthChange(index);
                }
                if (happened)
                {
                    foreach (StatusEffect se in targ.ActiveEffects)
                    {
                        if (se.Type == base.AbilityEffectRef.EffectType)
                        {
                            se.AffectTarget(targ, ability);
                        }
                    }
                }
            }
        }
    }
}
