using System;
using System.Collections.Generic;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Damage to the source character activates this effect when it comes from a non-passive effect of
/// the other team. ExecuteLogic only sets happened. The Block itself is placed once the next
/// ability animation completes, lasting BaseValue rounds truncated to an int, with stacking off.
/// </summary>
public class BattleAbilityEffect_Stone : BattleAbilityEffect
{
	#region Initalization Methods
	/// <summary>
	/// Initalizes the component.
	/// </summary>
	/// <param name="ability">Ability.</param>
	/// <param name="abilityEffect">Ability effect.</param>
	public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
	{
		// Default initalization
		base.Init(ability, abilityEffect);

		// Hook in the callbacks
		BattleEvents.OnDamageApplied += OnDamageApplied;
		// Block is applied on animation complete, after the triggering damage has already gone
		// through. The Block therefore protects against later hits, not against the one that
		// caused it.
		BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
	}

	/// <summary>
	/// Remove this instance.
	/// </summary>
	public override void Remove()
	{
		// Default
		base.Remove();

		// Unhook the callbacks
		BattleEvents.OnDamageApplied -= OnDamageApplied;
		// Both static events must be unhooked, or a removed Stone would keep blocking on later
		// hits.
		BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
	}

	/// <summary>
	/// Executes the logic.
	/// </summary>
	/// <param name="target">Target.</param>
	public override void ExecuteLogic(CharacterManager target)
	{
		// Defer to parent
		base.ExecuteLogic(target);

		// Trigger stone effect
		happened = true;
	}
	#endregion

	#region Callback Methods
	/// <summary>
	/// Raises the damage applied event.
	/// </summary>
	/// <param name="effect">Effect.</param>
	/// <param name="target">Target.</param>
	/// <param name="damageType">Damage type.</param>
	/// <param name="amount">Amount.</param>
	private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string damageType, float amount)
	{
		// Sanity check
		if (SourceCharacter == null)
			return;

		// If we are not the target, we don't care.
		if (SourceCharacter != target)
			return;

		// Sanity check
		if (effect == null)
			return;

		// Check if this is from a passive
		if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Passive)
			return;

		// Check if the effect and target are on the same team
		if (effect.TeamId == TeamId)
			return;

		// Otherwise, trigger stone
		Activate(null, true, false);
	}

	/// <summary>
	/// Raises the ability animation complete event.
	/// </summary>
	/// <param name="ability">Ability.</param>
	private void OnAbilityAnimationComplete(BattleAbility ability)
	{
		// Sanity check
		if (happened == false)
			return;

		// Reset flag
		happened = false;

		// Safety check
		if (SourceCharacter == null)
			return;

		// Attempt placing the block effect on our source! We need to do this manually!
		SourceCharacter.ApplyEffect(
			this,                                                               // Source instance
			EffectTypes.Block,                                                  // Effect type
			5139,                                                               // Effect Name
			(int)BaseValue,                                                     // Rounds
			0.0f,                                                               // Chance
			false,                                                              // Allow stacking
			true,                                                               // ShowFloatingMessage
			true,                                                               // Trigger damage
			string.Empty,                                                       // Particle Code
			string.Empty                                                        // Animation Code
			);
	}
	#endregion
}
