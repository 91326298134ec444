using System.Collections.Generic;
using System.Text;

using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Reacts to a kill made by this same ability and caster while the caster is alive. OnVisualImpact
/// does nothing until happened is set, and then consumes the flag. It places a SpeedBoost on the
/// caster and may allow the ability one more use this round, up to a maximum of 2.
/// </summary>
public class BattleAbilityEffect_SpeedBoost_OnKill : BattleAbilityEffect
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

		// Hook in the callback(s)
		BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
		// The defeat event only activates the effect. The reward is given on the visual impact
		// that follows, so the boost and the extra use appear with the hit rather than at the
		// moment of the kill.
		BattleEvents.OnVisualImpact += OnVisualImpact;
	}

	/// <summary>
	/// Remove this instance.
	/// </summary>
	public override void Remove()
	{
		// Default removal process
		base.Remove();

		// Unhook any callbacks
		BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
		// Both handlers must be unhooked here. The events are static, so a removed instance would
		// otherwise stay referenced and keep granting boosts.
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
	}
	#endregion

	#region Callback Methods
	/// <summary>
	/// Raises the character defeated event.
	/// </summary>
	/// <param name="character">Character.</param>
	/// <param name="source">Source.</param>
	private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
	{
		// Sanity check
		if (source == null)
			return;

		// Sanity check
		if (SourceAbility == null)
			return;

		// Sanity check
		if (SourceAbility != source.SourceAbility)
			return;

		// Sanity check
		if (SourceCharacter == null)
			return;

		// Sanity check
		if (SourceCharacter != source.SourceCharacter)
			return;

		// Sanity Check
		if (SourceCharacter.CachedCharacter.IsDead)
			return;

		// Make sure there is a valid character
		if (character == null)
			return;

		// Make sure the character is truly dead!
		if (character.CachedCharacter.IsDead == false)
			return;

		// All types pass verification. Activate!
		Activate(null, true, false);
	}

	/// <summary>
	/// Raises the visual impact event.
	/// </summary>
	/// <param name="ability">Ability.</param>
	/// <param name="target">Target.</param>
	private void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
		// Sanity check
		if (happened == false)
			return;

		// Reset flag
		happened = false;

		// BaseValue is truncated to whole rounds, so 2.7 gives 2 rounds and 0.5 passes this test
		// but gives 0 rounds. If BaseValue is 0 or below, the boost is skipped but the extra-use
		// grant below still runs.
		if (BaseValue > 0)
		{
			// Attempt placing the speed boost effect on our caster
			SourceCharacter.ApplyEffect(
				this,                                                               // Source instance
				EffectTypes.SpeedBoost,                                             // Effect type
				5116,                                                               // Effect Name
				(int)BaseValue,                                                     // Rounds
				0.0f,                                                               // Chance
				false,                                                              // Allow stacking
				true,                                                               // ShowFloatingMessage
				true,                                                               // Trigger damage
				string.Empty,                                                       // Particle Code
				string.Empty                                                        // Animation Code
				);

			// This text is shown immediately, whatever ApplyEffect did. The extra-use text further
			// down waits for OnAbilityComplete, so the two messages do not appear together.
			BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4799), QueuedTextTriggers.Immediate);
		}


		// See if the current battle is NULL
		if (BattleSystem.CurrentBattle == null)
			return;

		// See if the battle has ended
		if (BattleSystem.CurrentBattle.BattleEnded)
			return;

		// Check if we can afford the ability
		if (ability.APCost > BattleManager.Instance.AP)
			return;

		// Check if the ability has reached our max amount
		if (ability.MaximumActivationsThisRound >= 2)
			return;

		// Allow more usages this turn since we can afford the ability.
		ability.MaximumActivationsThisRound++;

		// Notify player of event
		BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4851), QueuedTextTriggers.OnAbilityComplete);
	}
	#endregion

}
