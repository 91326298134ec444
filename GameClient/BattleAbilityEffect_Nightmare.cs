/*
 * On the owner's own ability, handles each living, non-evading cached target in one of two ways. A
 * target with no Sleep status may have Sleep applied by chance. A target already asleep takes
 * Offense × _Multiplier damage outright. For the same source and ability, AffectTarget then runs
 * each target's Sleep statuses and statuses of this effect's type, and it refreshes the
 * health-change display.
 */
using System;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for nightmare
/// </summary>
public class BattleAbilityEffect_Nightmare : BattleAbilityEffect
{
	public BattleAbilityEffect_Nightmare()
		: base()
	{
	}
	
	/// <summary>
	/// Perform the logic for the effect
	/// </summary>
	/// <param name="src">Source of the action</param>
	/// <param name="ability">Ability the effect was called from</param>
	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{		
		base.PerformLogic(src, ability);
		
		
		if(Source == src && AbilityRef == ability && !src.Evaded)
		{
			// OrderBy on a bool puts false before true, so the source, if it is among the targets,
			// is handled last. For example, [Source, A, B] becomes [A, B, Source]. The sort is
			// stable, so the other targets keep their order.
			cachedTargets = cachedTargets
				.OrderBy(o => o == Source)
				.ToList();
			
			foreach(CharacterManager c in cachedTargets)
			{
				if(!c.isDead && !c.Evading)
				{
					// A roll is drawn for every eligible target, even a sleeping one whose roll
					// goes unused.
					cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
					
					if(BattleManager.NoChance)
						cachedRand = -1;
					
					
					if(c.NumStatusEffect(EffectTypes.SLEEP) == 0)
					{
						// Strict less-than: a _Chance of 0 never passes, except with NoChance,
						// whose roll of -1 passes.
						if(cachedRand < _Chance)
						{
							happened = true;
							c.ApplyEffect(Source, AbilityRef, "Sleep", (int)_BaseValue, _Multiplier, Source.Offense * _Multiplier);
						}
					}
					else
					{
						happened = true;
						c.ApplyDamage(Source, AbilityRef, Source.Offense * _Multiplier);
					}
				}
			}
		}
	}	
	
	public override void AffectTarget(CharacterManager src, BattleAbility ability)
	{
		if(Source == src && AbilityRef == ability && happened)
		{
			foreach(CharacterManager c in cachedTargets)
			{
				// happened is not reset inside this loop, so once it is set, every cached target
				// is processed, including ones that were neither put to sleep nor damaged.
				if(happened)
				{
					foreach(StatusEffect s in c.ActiveEffects)
					{
						if(s.Type == AbilityEffectRef.EffectType || s.Type == EffectTypes.SLEEP)
						{
							s.AffectTarget(c, ability);
						}
					}
					
					if(AbilityRef.arrayPos.Count > 0)
					{
						int arrayPos = (int)AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
						
						BattleManager.FindHealthChange(arrayPos, string.Empty);
					}	
				}
			}	
		}
	}
	
	public void OnDestroy()
	{
	}
}
