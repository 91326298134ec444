using System;
using System.Collections.Generic;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Damage dealt to an enemy by a non-passive effect whose source is this character activates the
/// transformation on that target. ExecuteLogic queues the target. The next visual impact places
/// Transform_Chicken on every queued target for BaseValue rounds, truncated to an int.
/// </summary>
public class BattleAbilityEffect_Transform_Chicken : BattleAbilityEffect
{
	#region Local Fields
	/// <summary>
	/// Duplicates are skipped when queueing. The list is emptied after each visual impact, and null
	/// entries are skipped when it is applied.
	/// </summary>
	private List<CharacterManager> targets = new List<CharacterManager>();
	#endregion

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

		// Hook in the callback
		BattleEvents.OnDamageApplied += OnDamageApplied;
		// OnVisualImpact does not check which ability raised the impact, so any impact drains the
		// queue.
		BattleEvents.OnVisualImpact += OnVisualImpact;
	}

	/// <summary>
	/// Remove this instance.
	/// </summary>
	public override void Remove()
	{
		// Default removal process
		base.Remove();

		// Unhook the callback
		BattleEvents.OnDamageApplied -= OnDamageApplied;
		// Both static events must be unhooked, or a removed effect would keep transforming
		// targets.
		BattleEvents.OnVisualImpact -= OnVisualImpact;
	}

	/// <summary>
	/// Executes the logic.
	/// </summary>
	/// <param name="target">Target.</param>
	public override void ExecuteLogic(CharacterManager target)
	{
		// Defer to default processor
		base.ExecuteLogic(target);

		// Ensure we didn't already insert it
		if (targets.Contains(target))
			return;

		// Add as a target
		targets.Add(target);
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
		if (effect == null)
			return;

		// Check if this is from a passive
		if (effect.SourceAbility != null && effect.SourceAbility.Type == AbilityTypes.Passive)
			return;

		// Sanity check
		if (SourceCharacter == null)
			return;

		// If we are not the attacker, we don't care.
		if (SourceCharacter != effect.SourceCharacter)
			return;

		// Sanity check
		if (target == null)
			return;

		// Check if the effect and target are on the same team
		if (TeamId == target.TeamId)
			return;

		// Otherwise, trigger the transformation
		Activate(target, true, false);
	}

	/// <summary>
	/// Raises the visual impact event.
	/// </summary>
	/// <param name="ability">Ability.</param>
	/// <param name="target">Target.</param>
	private void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
		// Sanity check
		if (targets.Count == 0)
			return;

		// Nothing may add to targets while this loop runs, because List enumeration throws if the
		// list changes. ExecuteLogic must therefore not be reached from inside ApplyEffect.
		foreach(CharacterManager targ in targets)
		{
			// Safety check
			if (targ == null)
				continue;

			// Otherwise, place the chicken transformation on the target
			targ.ApplyEffect(
				this,                                                               // Source instance
				EffectTypes.Transform_Chicken,                                      // Effect type
				5141,                                                               // Effect Name
				(int)BaseValue,                                                     // Rounds
				1069,                                                               // Chance
				true,                                                               // Allow stacking
				true,                                                               // ShowFloatingMessage
				true,                                                               // Trigger damage
				"iS20",                                                             // Particle Code
				"Transmogrify"
				);
		}

		// Clear the list afterwards
		targets.Clear();
	}
	#endregion

}
