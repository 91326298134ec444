/*
 * Reacts when the source takes damage from an ability: after a chain of gates it rolls once. On a
 * pass it applies effectToApply to the attacker when the first effect of its own ability targets a
 * single Target, otherwise to each of its own ability's cached targets except the attacker.
 */
using System.Timers;

using UnityEngine;
using Newtonsoft.Json;


using TorlaNex.Network;
using TorlaNex.Authentication.Client;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using Newtonsoft.Json.Linq;

public class BattleAbilityEffect_ApplyEffectOnDmgTaken : BattleAbilityEffect
{
	/// <summary>
	/// Starts null; it is passed unchanged as the effect name.
	/// </summary>
	protected string effectToApply;
	
	public BattleAbilityEffect_ApplyEffectOnDmgTaken()
	{
	}

	public override void Init (CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
	}

	public void OnDestroy()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
	}
	
	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
	{
		if (src == null)
			return;
		
		if (targ != Source)
			return;
		
		if (targ.Defense <= 0)
			return;

		if (Source.Disrupted())
			return;
		
		if (Source.Stunned())
			return;
		
		if (Source.isDead)
			return;
				
		// Damage from abilities carrying Deathpact, HolyBlast or Backlash effects never triggers a
		// reaction.
		if (BattleAbility.AbilityHasEffectType(ability, EffectTypes.Deathpact))
			return;
		
		if (BattleAbility.AbilityHasEffectType(ability, EffectTypes.HolyBlast))
			return;
		
		if (BattleAbility.AbilityHasEffectType(ability, EffectTypes.Backlash))
			return;

		if (targ.Evading) //There is an edge case if the charater was hit and maybe passed through evade but using currnet... its edge case tho
			return;

		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();

		if (BattleManager.NoChance)
			cachedRand = -1;

		if (cachedRand <= _Chance)
		{
			if (!src.isDead)
			{
				// Only the first entry of EffectList picks the branch.
				if (AbilityRef.AbilityRef.EffectList[0].TargetingMethod == TargetingMethods.Target)
				{
					src.ApplyEffect(targ, this, AbilityRef, effectToApply);
				}
				else
				{
					// With nothing cached, the ability is asked to set its targets before the loop
					// reads cachedTargets.
					if (cachedTargets.Count == 0)
						AbilityRef.SetTargets();
					
					foreach (CharacterManager charM in cachedTargets)
					{
						if (charM != src)
						{
							charM.ApplyEffect(targ, this, AbilityRef, effectToApply);
						}
					}
				}
			}
		}
	}
}
