/*
 * Rolls once per living, non-evading target of its own ability and, on a pass, applies a status
 * named after the effect type, carrying the source's Offense times Multiplier; AffectTarget later
 * runs matching active statuses on every cached target.
 */
using System;
using System.Linq;

using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ApplyEffectCurrentOffense : BattleAbilityEffect
{

	public BattleAbilityEffect_ApplyEffectCurrentOffense()
	{
	}

	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{
		base.PerformLogic(src, ability);
		
		if (Source == src && AbilityRef == ability && src.Evaded == false)
		{
			// Same tutorial gate: early missions let only AP-bearing abilities through.
			if (!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission <= 2 && bm.CachedBattleData.MissionID != -1) {
				if (!BattleAbility.AbilityHasEffectType(ability, EffectTypes.AP)) {
					return;
				}
			}
			
			// Moves the source to the end of the target list.
			cachedTargets = cachedTargets.OrderBy(o => (o == Source)).ToList();
			
			foreach (CharacterManager charM in cachedTargets)
			{
				// Don't do anything if either are dead or evading
				if (!charM.isDead && !charM.Evading)
				{	
					cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
					
					if (BattleManager.NoChance)
						cachedRand = -1;
					
					if (cachedRand < _Chance)
					{
						happened = true;
						// The value is read at roll time: Offense 40 with Multiplier 0.5 gives 20.
						charM.ApplyEffect(Source, this, AbilityRef, AbilityEffectRef.EffectType.ToString(), src.Offense * this.AbilityEffectRef.Multiplier);
					}
				}
			}
		}
	}
	
	public override void AffectTarget(CharacterManager src, BattleAbility ability)
	{
		if (Source == src && AbilityRef == ability)
		{
			foreach (CharacterManager charM in cachedTargets)
			{
				// happened is one flag, so a single passing roll lets every target's matching
				// statuses run.
				if (happened)
				{
					foreach (StatusEffect se in charM.ActiveEffects)
					{
						if (se.Type == AbilityEffectRef.EffectType)
						{
							se.AffectTarget(charM, ability);
						}
					}
				}
			}
		}
	}
}
