/*
 * Runs after the ability's logic rather than inside it: once the source resolves its own ability
 * without evading, each living, non-evading target rolls and on a pass gets this status, and
 * AffectTarget runs matching active statuses on the targets.
 */
using System;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Buff : BattleAbilityEffect
{
	// Use this for initialization
	public BattleAbilityEffect_Buff() {}

	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnAbilityPostLogic += OnAbilityPostLogic;
	}

	public void OnAbilityPostLogic(CharacterManager src, BattleAbility ability)
	{
		if (Source == src && AbilityRef == ability && src.Evaded == false)
		{
			// Before the sequence tutorial ends, in missions up to 2 with MissionID not -1, no
			// buff is applied at all.
			if (!TutorialManager.Instance.SequenceTutOver && Account.CurrentMission <= 2 && bm.CachedBattleData.MissionID != -1)
			{
				return;
			}
			// Puts the source last among the targets.
			cachedTargets = cachedTargets.OrderBy(o => (o == Source)).ToList();
			
			foreach (CharacterManager charM in cachedTargets)
			{
				// Don't do anything if either are dead or evading
				if (!charM.isDead && !charM.Evading)
				{	
					cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
					
					if (BattleManager.NoChance)
						cachedRand = -1;
						
					// Strict comparison, so _Chance 0 only passes under NoChance's -1.
					if (cachedRand < _Chance)
					{
						happened = true;
						charM.ApplyEffect(Source, this, AbilityRef);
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
	
	public void OnDestroy()
	{
		bm.OnAbilityPostLogic -= OnAbilityPostLogic;
	}
}
