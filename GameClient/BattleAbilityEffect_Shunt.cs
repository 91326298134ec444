/*
 * When an enemy ability is about to run, rolls _Chance and remembers that ability on success.
 * Damage allocated to the owner from it is then multiplied by _Multiplier once for each
 * SINGLE_WOUNDED effect it carries. The remembered ability is cleared when it completes, and
 * happened is cleared at the owner's visual impact. OnAbilityPreLogic must run before allocation
 * for the scaling to apply.
 */
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Scales damage taken from enemy abilities that target the most wounded
/// </summary>
public class BattleAbilityEffect_Shunt : BattleAbilityEffect
{
	/// <summary>
	/// Enemy ability whose damage to the owner is being scaled; null when none is armed.
	/// </summary>
	BattleAbility ba;
	
	public BattleAbilityEffect_Shunt()
		: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
		bm.OnAbilityComplete += OnAbilityComplete;
		bm.OnVisualImpact += OnVisualImpact;
		bm.OnAbilityPreLogic += OnAbilityPreLogic;
	}
	
	public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float damage)
	{
		if(ba != null && happened && targ == Source)
		{
			foreach(BattleAbilityEffect bae in ba.BattleAbilityEffects)
			{
				// Each matching effect multiplies again; e.g. two SINGLE_WOUNDED effects with
				// multiplier 0.5 turn 100 damage into 25.
				if(bae._TargetMethod == TargetingMethods.SINGLE_WOUNDED)
				{
					damage = damage * _Multiplier;
				}
			}
		}
	}
	
	public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
	{
		if(ability != ba)
			return;
		
		ba = null;
	}
	
	public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
	{
		if(targ != Source)
			return;
		
		if(happened)
		{	
			happened = false;
		}
	}
	
	public void OnAbilityPreLogic(CharacterManager src, BattleAbility ability)
	{
		if(Source.Disrupted())
			return;
		
		if(Source.Stunned())
			return;
		
		if(src.SameTeam(Source))
			return;
		
		// Battle boosts that only target friendly characters never arm the effect.
		if(ability.isBattleBoost && ability.TargetsOnlyFriendly())
			return;
		
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		
		// NoChance forces the roll to -1, so any non-negative _Chance arms the effect.
		if(BattleManager.NoChance)
			cachedRand = -1;
		
		if(cachedRand <= _Chance)
		{
			happened = true;
			ba = ability;
		}
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
		bm.OnVisualImpact -= OnVisualImpact;
		bm.OnAbilityComplete -= OnAbilityComplete;
		bm.OnAbilityPreLogic -= OnAbilityPreLogic;
	}
}
