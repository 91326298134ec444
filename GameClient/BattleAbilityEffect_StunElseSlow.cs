using System;
using System.Collections.Generic;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

using Random = UnityEngine.Random;

/// <summary>
/// A successful execution queues a stun on the target. A failed execution queues a slow, but only
/// on a target that is still alive. Both queues are applied and cleared only when this effect's own
/// ability reaches visual impact. Stun lasts BaseValue rounds and slow lasts Multiplier rounds,
/// both truncated to int, and both allow stacking.
/// </summary>
public class BattleAbilityEffect_StunElseSlow : BattleAbilityEffect
{
	#region Local Fields
	/// <summary>
	/// Filled by ExecuteLogic, with duplicates skipped, so a target hit several times before impact
	/// is stunned once. A null target can be queued here and is skipped when the stun is applied.
	/// </summary>
	private List<CharacterManager> stunTargets = new List<CharacterManager>();
	/// <summary>
	/// Filled by ExecutionFailed. Because the lists are independent, a target that both succeeds
	/// and fails before impact is in both lists and gets both a stun and a slow.
	/// </summary>
	private List<CharacterManager> slowTargets = new List<CharacterManager>();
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
		if (stunTargets.Contains(target))
			return;

		// Add as a target
		stunTargets.Add(target);
	}

	/// <summary>
	/// Raises the execution failed event.
	/// </summary>
	/// <param name="target">Target.</param>
	public override void ExecutionFailed(CharacterManager target)
	{
		// Defer to default processor
		base.ExecutionFailed(target);

		// Sanity check
		if (target == null)
			return;

		// Ensure the targe wasn't killed
		if (target.CachedCharacter.IsDead)
			return;

		// Check if the target was NOT already registered
		if (slowTargets.Contains(target))
			return;

		// Add as a target
		slowTargets.Add(target);
	}
	#endregion

	#region Callback Methods
	/// <summary>
	/// Raises the visual impact event.
	/// </summary>
	/// <param name="ability">Ability.</param>
	/// <param name="target">Target.</param>
	private void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
		// Sanity check
		if (SourceAbility == null)
			return;

		// Ensure this is our ability (only really matters early on in battle!)
		if (SourceAbility != ability)
			return;

		// Check if there are any stun targets registered
		if (stunTargets.Count > 0)
		{
			// Stun every target in the list if its not already stunned!
			foreach(CharacterManager targ in stunTargets)
			{
				// Sanity check
				if (targ == null)
					continue;

				// Apply the stun effect on the target
				targ.ApplyEffect(
				    this,                                                               // Source instance
				    EffectTypes.Stun,                                                   // Effect type
				    5095,                                                               // Effect Name
				    (int) BaseValue,                                                    // Rounds
				    0.0f,                                                               // Chance
				    true,                                                               // Allow stacking
				    true,                                                               // ShowFloatingMessage
				    true,                                                               // Trigger damage
				    string.Empty,                                                       // Particle Code
				    string.Empty                                                        // Animation Code
				    );
			}

			// Reset the target list
			stunTargets.Clear();
		}

		// Check if there are any slow targets registered
		if (slowTargets.Count > 0)
		{
			// Slow every target in the list if its not already slowed!
			foreach (CharacterManager targ in slowTargets)
			{
				// Sanity check
				if (targ == null)
					continue;

				// Apply the slow effect on the target
				targ.ApplyEffect(
				    this,                                                               // Source instance
				    EffectTypes.Slow,                                                   // Effect type
				    5092,                                                               // Effect Name
				   (int)Multiplier,                                                     // Rounds
				    0.0f,                                                               // Chance
				    true,                                                               // Allow stacking
				    true,                                                               // ShowFloatingMessage
				    true,                                                               // Trigger damage
				    string.Empty,                                                       // Particle Code
				    string.Empty                                                        // Animation Code
				    );
			}

			// Reset the target list
			slowTargets.Clear();
		}
	}
	#endregion

}
