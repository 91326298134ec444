/*
 * Base for on-hit effects. Whenever the owner deals damage, it rolls _Chance for a living,
 * non-evading target. On success it applies the status named by effectToAdd, with strength
 * _Multiplier × the damage amount. Damage from abilities that carry a POISON effect type never
 * triggers it. Subclasses set effectToAdd in Init.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Applies a status effect to the target when the source deals damage
/// </summary>
public class BattleAbilityEffect_PassiveDmgEffect : BattleAbilityEffect
{
	/// <summary>
	/// Status name supplied by subclasses; it is unset until a subclass's Init assigns it after
	/// base.Init.
	/// </summary>
	protected string effectToAdd;
	
	public BattleAbilityEffect_PassiveDmgEffect()
		: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
	}
	
	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
	{
		if(Source == src)
		{
			if(BattleAbility.AbilityHasEffectType(ability, EffectTypes.POISON))
				return;
			
			if(!targ.isDead && !targ.Evading)
			{
				cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
				
				if(BattleManager.NoChance)
					cachedRand = -1;
				
				if(cachedRand <= _Chance)
				{
					// Strength scales with the hit; e.g. 200 damage with multiplier 0.1 passes 20.
					targ.ApplyEffect(Source, (BattleAbilityEffect)this, AbilityRef, effectToAdd, _Multiplier * amount);
				}
			}
		}
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
	}
}
