/*
 * Reacts when the source takes ability damage: once its gates pass it rolls once. On a pass it
 * applies effectToApply to the attacker if the first effect of its own ability targets a single
 * Target, otherwise to every cached target, the attacker included, together with the attacker's
 * Offense times Multiplier.
 */
using System.Timers;

using UnityEngine;
using Newtonsoft.Json;
using Facebook;


using TorlaNex.Network;
using TorlaNex.Authentication.Client;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ApplyEffectOnDmgTakenCurrentOffense : BattleAbilityEffect
{
	protected string effectToApply;
	
	public BattleAbilityEffect_ApplyEffectOnDmgTakenCurrentOffense()
	{
	}

	public override void Init (CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
	}
	
	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
	{
		if (src == null)
			return;
		
		if (targ != Source)
			return;
		
		// No reaction once the source's Defense is at or below zero.
		if (targ.Defense <= 0)
			return;

		if (Source.Disrupted())
			return;
		
		if (Source.Stunned())
			return;
		
		if (Source.isDead)
			return;
				
		if (BattleAbility.AbilityHasEffectType(ability, EffectTypes.Deathpact))
			return;
		
		if (BattleAbility.AbilityHasEffectType(ability, EffectTypes.HolyBlast))
			return;
		
		if (BattleAbility.AbilityHasEffectType(ability, EffectTypes.Backlash))
			return;
		
		// Checked after the ability-type gates, so an evading source is skipped before any roll.
		if (targ.Evading) //There is an edge case if the charater was hit and maybe passed through evade but using currnet... its edge case tho
			return;

		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();

		if (BattleManager.NoChance)
			cachedRand = -1;

		// The roll is inclusive: _Chance 0.25 passes on 0.25.
		if (cachedRand <= _Chance)
		{
			if (!src.isDead)
			{
				if (AbilityRef.AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.Target)
				{
					src.ApplyEffect(targ, this, AbilityRef, effectToApply);
				}
				else
				{
					if (cachedTargets.Count == 0)
						AbilityRef.SetTargets();
					
					foreach (CharacterManager charM in cachedTargets)
					{
						// src is the attacker here: Offense 50 with Multiplier 0.2 gives 10.
						charM.ApplyEffect(targ, this, AbilityRef, effectToApply, src.Offense * this.AbilityEffectRef.Multiplier);
					}
				}
			}
		}
	}
	
	public void OnDestroy()
	{
		// Detaches the handler added in Init.
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
	}
}
