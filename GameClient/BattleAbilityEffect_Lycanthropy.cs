/*
 * Makes the on-damage-taken base effect apply the status named Lycanthropy; the triggering logic
 * is inherited from the base class.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Lycanthropy effect
/// </summary>
public class BattleAbilityEffect_Lycanthropy : BattleAbilityEffect_ApplyEffectOnDmgTaken
{
	public BattleAbilityEffect_Lycanthropy()
		: base()
	{
	}
	
	/// <summary>
	/// Initialize the effect
	/// </summary>
	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init(src, ability, abilityEffect);
		
		// Assigned after base.Init returns, so this name overrides any value the base
		// initialization set.
		effectToApply = "Lycanthropy";
	}
}
