/*
 * Makes the apply-effect base class apply the status named Parry; all other behavior is inherited.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// BattleAbilityEffect for parry effect
/// </summary>
public class BattleAbilityEffect_Parry :  BattleAbilityEffect_ApplyEffect
{
	public BattleAbilityEffect_Parry()
			: base()
	{
	}
	
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		// Assigned after base.Init so it overrides any value the base initialization set.
		effectToApply = "Parry";
	}
}
