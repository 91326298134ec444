/*
 * When the owning character is hit while above zero Defense and neither disrupted nor stunned,
 * rolls _Chance and applies Exposed to a living attacker. The visual-impact event repeats the same
 * guards. It then refreshes the owner's status UI when the roll stored by the damage event passed,
 * so the damage event must come first.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for repulse, exposes the attacker
/// </summary>
public class BattleAbilityEffect_Repulse : BattleAbilityEffect
{
	public BattleAbilityEffect_Repulse()
		: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
		bm.OnVisualImpact += OnVisualImpact;
	}
	
	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
	{
		if(targ != Source)
			return;
		
		if(targ.Defense <= 0)
			return;
		
		if(Source.Disrupted())
			return;
		
		if(Source.Stunned())
			return;
		
		// The roll is kept in cachedRand for OnVisualImpact; NoChance is not applied here. The
		// strict < below differs from the <= used in OnVisualImpact.
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		
		if(cachedRand < _Chance && !src.isDead)
		{
			src.ApplyEffect(targ, (BattleAbilityEffect)this, AbilityRef, "Exposed");
		}
	}
		
	public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
	{
		if(targ == null || src == null)
			return;
		
		if(targ != Source)
			return;
		
		if(Source.Defense <= 0)
			return;
		
		if(Source.Disrupted())
			return;
		
		if(Source.Stunned())
			return;
		
		if(cachedRand <= _Chance)
		{
			targ.UIBattleCharacterNode.UpdateStatusEffect();
		}
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
		bm.OnVisualImpact -= OnVisualImpact;
	}
}
