using System.Collections.Generic;
using System.Text;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Activates on any kill credited to an effect whose source is the same character, whichever of
/// that character's abilities made it. The next visual impact then allows one more use of the
/// impacting ability this round if the current AP covers its cost. There is no cap in this class;
/// each qualifying impact adds one.
/// </summary>
public class BattleAbilityEffect_TimeWarp_OnKill : BattleAbilityEffect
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
		// OnVisualImpact gives the extra activation to whichever ability raised the impact. That
		// ability is not compared with SourceAbility.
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
		// Unhook both handlers so a removed effect can no longer grant extra uses.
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
		// happened is the handoff from the kill to the next visual impact. It is cleared before
		// the battle and AP checks, so a failed check drops the bonus instead of carrying it to a
		// later impact.
		happened = true;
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

		// See if the current battle is NULL
		if (BattleSystem.CurrentBattle == null)
			return;

		// See if the battle has ended
		if (BattleSystem.CurrentBattle.BattleEnded)
			return;

		// Check if we can afford the ability
		if (ability.APCost > BattleManager.Instance.AP)
			return;

		// Allow more usages this turn since we can afford the ability.
		ability.MaximumActivationsThisRound++;

		// Notify player of event
		BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4851), QueuedTextTriggers.OnAbilityComplete);
	}
	#endregion
}
