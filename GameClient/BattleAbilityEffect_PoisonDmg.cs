/*
 * Poisons targets the owner damages, through the passive on-hit base with effectToAdd set to
 * Poison. On the next visual impact from the owner against an enemy, it shows a floating poison
 * sprite if happened is set and the last roll met _Chance. It then clears happened.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Applies poison to the target when the source deals damage
/// </summary>
public class BattleAbilityEffect_PoisonDmg :  BattleAbilityEffect_PassiveDmgEffect
{
	public BattleAbilityEffect_PoisonDmg()
			: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		effectToAdd = "Poison";
		
		bm.OnVisualImpact += OnVisualImpact;
	}
	
	public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability)
	{
		if(Source == src && cachedRand <= _Chance && !targ.SameTeam(src) && happened)
		{
			BattleText.FloatingSprite(targ, "poison", .25f);
			
			happened = false;
		}
	}
	
	public void OnDestroy()
	{
		// Runs the base cleanup first, so the damage-event subscription made by the base Init is
		// also removed.
		base.OnDestroy();
		bm.OnVisualImpact -= OnVisualImpact;
	}
	
}
