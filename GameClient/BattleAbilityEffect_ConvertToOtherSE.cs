/*
 * Turns one status a target already has into another status. For each living, non-evading target
 * that passes the chance roll, it finds the first status of type effectToConvert and applies the
 * convertTo status, with potency set to the old potency times the data multiplier; the old status
 * is removed if RemoveOldEffect is set. AffectTarget then runs every status of this effect's type
 * on each cached target, as long as any conversion happened. The three protected fields are only
 * assigned in derived classes such as Cripple, in their Init.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using System.Linq;
using UnityEngine;

public class BattleAbilityEffect_ConvertToOtherSE : BattleAbilityEffect
{

    protected EffectTypes effectToConvert;
    protected string convertTo;
    protected bool RemoveOldEffect;

    public BattleAbilityEffect_ConvertToOtherSE()
    {

    }

    public override void PerformLogic(CharacterManager src, BattleAbility ability)
    {
        base.PerformLogic(src, ability);
        if (Source == src && AbilityRef == ability && !src.Evaded)
        {
            // The conversion is skipped while the sequence tutorial isn't over, the current
            // mission is 2 or lower and the battle's MissionID isn't -1, unless the ability also
            // carries a Silence effect.
            if (!TutorialManager.Instance.SequenceTutOver && (Account.CurrentMission <= 2 && bm.CachedBattleData.MissionID != -1) && !BattleAbility.AbilityHasEffectType(ability, EffectTypes.Silence))
                return;

            // Ordering by a bool puts false before true, so the source, if it is among the
            // targets, is handled last.
            cachedTargets = cachedTargets.OrderBy((o) => o == Source).ToList();
            foreach (CharacterManager targ in cachedTargets)
            {
                if (!targ.isDead && !targ.Evading)
                {
                    cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
                    if (BattleManager.NoChance)
                        cachedRand = -1.0f;
                    if (cachedRand < _Chance)
                    {
						StatusEffect effect = null;
						// Only the first matching status is converted, even if the target has
						// several.
						foreach (StatusEffect se in targ.ActiveEffects)
						{
							if (se.Type == effectToConvert)
							{
								effect = se;
								break;
							}
						}

						float mult = 0.5f;

						if (effect != null)
						{
							happened = true;

							// The fixed 2 and 0.5 are passed along unchanged. For example, an old
							// potency of 10 and a multiplier of 1.5 give the new status a potency
							// of 15.
							targ.ApplyEffect(Source, AbilityRef, convertTo, 2, mult, effect.Potency * AbilityEffectRef.Multiplier); 
							if (RemoveOldEffect)
							{
								targ.RemoveEffect(effect);
							}
						}
					}
                }
            }
        }
    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability)
    {
        if (Source == src && AbilityRef == ability)
        {
            foreach (CharacterManager targ in cachedTargets)
            {
                // happened is set by any target, so once one conversion succeeds, every cached
                // target runs its statuses of this effect's type.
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
