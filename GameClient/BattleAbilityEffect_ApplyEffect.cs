/*
 * Applies this effect's status to targets of its owning ability: once the source resolves the
 * ability without evading, each living, non-evading target gets its own roll. AffectTarget later
 * runs every active status of the matching type on the targets once any roll passed.
 */
using System;
using System.Linq;

using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ApplyEffect : BattleAbilityEffect
{
	/// <summary>
	/// Left empty, the unnamed ApplyEffect overload is used.
	/// </summary>
	protected string effectToApply = string.Empty;
	
	// Use this for initialization
	public BattleAbilityEffect_ApplyEffect() {}

	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{
		base.PerformLogic(src, ability);
		
		if (Source == src && AbilityRef == ability && src.Evaded == false)
		{
			// In missions up to 2 before the sequence tutorial ends, with MissionID not -1, only
			// abilities carrying an AP effect continue.
			if (!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission <= 2 && bm.CachedBattleData.MissionID != -1) {
				if (!BattleAbility.AbilityHasEffectType(ability, EffectTypes.AP)) {
					return;
				}
			}
			
			// false sorts before true and OrderBy is stable, so [Source, A, B] becomes [A, B,
			// Source].
			cachedTargets = cachedTargets.OrderBy(o => (o == Source)).ToList();
			
			foreach (CharacterManager charM in cachedTargets)
			{
				// Don't do anything if either are dead or evading
				if (!charM.isDead && !charM.Evading)
				{	
					cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
					
					if (BattleManager.NoChance)
						cachedRand = -1;
					
					// Strict test: with _Chance 0.3 a roll of exactly 0.3 fails.
					if (cachedRand < _Chance)
					{
						happened = true;
						if (effectToApply != string.Empty)
						{
							charM.ApplyEffect(Source, this, AbilityRef, effectToApply);
						}
						else
						{
							charM.ApplyEffect(Source, this, AbilityRef);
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
			foreach (CharacterManager charM in cachedTargets)
			{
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
